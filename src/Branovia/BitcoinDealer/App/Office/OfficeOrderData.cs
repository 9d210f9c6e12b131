/*
 * Persisted hardware order, a SimpleSQL row keyed by Id, whose price, farm type and count each
 * carry a hash of "Id_TypeName_value". The Set methods write a value and its hash together, and
 * the Get methods verify the hash first. On a mismatch CheckValue resets the value, saves the row
 * and throws. Id is part of the hashed string, so it must hold its final value before any Set
 * call.
 */
using SimpleSQL;

using net.branovia.miner.Helpers;
using Branovia.BitcoinDealer.App.Farming;
using System;

namespace Branovia.BitcoinDealer.App.Office
{
	public class OfficeOrderData
	{
		private delegate void ResetValueHandler();

		[PrimaryKey]
		public int Id { get; set; }

		public long Price { get; set; }
		public string PriceHash { get; set; }

		public FarmType FarmType { get; set; }
		public string FarmTypeHash { get; set; }

		public long Count { get; set; }
		public string CountHash { get; set; }

		/// <summary>
		/// Stored without a hash and never checked.
		/// </summary>
		public long AppearaTime { get; set; }

		public FarmType GetFarmType()
		{
			CheckValue((int)FarmType, FarmTypeHash, ResetFarmType);
			return FarmType;
		}

		public FarmType SetFarmType(FarmType farmType)
		{
			FarmType = farmType;
			FarmTypeHash = HashHelper.GetHash(GetStringForHash((int)FarmType));
			return FarmType;
		}

		void ResetFarmType()
		{
			FarmType = FarmType.None;
		}



		public long GetPrice()
		{
			CheckValue(Price, PriceHash, ResetPrice);
			return Price;
		}

		public void SetPrice(long price)
		{
			Price = price;
			PriceHash = HashHelper.GetHash(GetStringForHash(Price));
		}

		void ResetPrice()
		{
			Price = 0;
		}

		public long GetCount()
		{
			CheckValue(Count, CountHash, ResetCount);
			return Count;
		}

		public void SetCount(long count)
		{
			Count = count;
			CountHash = HashHelper.GetHash(GetStringForHash(Count));
		}

		void ResetCount()
		{
			Count = 0;
		}

		void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
		{
			// A zero value skips the check, so a price or count reset to 0 reads back later
			// without throwing.
			if (value != 0 && !HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
			{
				// The original value and hash are copied before the reset so the exception message
				// shows what was found.
				var v = value;
				var h = hash;
				var ch = HashHelper.GetHash(GetStringForHash(value));
				resetValueHandler();
				BitcoinStaticContainer.BitcoinDataHelper.Save(this);
				throw new SystemException("[ERROR] Value corrupted : v=" + v + "; h=" + h + "; ch=" + ch + ";");
			}
		}

		string GetStringForHash(long value)
		{
			return Id + "_" + GetType().Name + "_" + value;
		}

		public override string ToString()
		{
			return base.ToString() + " | " + Id + " | " + Price + " | " + PriceHash;
		}
	}
}
