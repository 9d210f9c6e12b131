/*
 * Persisted delivery in transit, a SimpleSQL row keyed by Id, holding a farm type, a count and the
 * UTC tick time the delivery started. These three values are stored with hashes of
 * "Id_TypeName_value". The Get methods verify them and on a mismatch reset the field, save the row
 * and throw, so Id must be set before the Set methods. A delivery is finished once start time plus
 * GetDuration has passed.
 */
using SimpleSQL;

using net.branovia.miner.Helpers;
using Branovia.BitcoinDealer.App.Farming;
using System;

namespace Branovia.BitcoinDealer.App.Office
{
	public class OfficePackage
	{
		private delegate void ResetValueHandler();

		[PrimaryKey]
		public int Id { get; set; }

		public long StartTime { get; set; }
		public string StartTimeHash { get; set; }

		public FarmType FarmType { get; set; }
		public string FarmTypeHash { get; set; }

		public long Count { get; set; }
		public string CountHash { get; set; }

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



		public long GetStartTime()
		{
			CheckValue(StartTime, StartTimeHash, ResetStartTime);
			return StartTime;
		}

		public void SetStartTime(long time)
		{
			StartTime = time;
			StartTimeHash = HashHelper.GetHash(GetStringForHash(StartTime));
		}

		void ResetStartTime()
		{
			StartTime = 0;
		}



		public long GetDuration()
		{
			// Uses the Count property directly, without the hash check in GetCount.
			return GetDuration(Count);
		}

		public static long GetDuration(long count)
		{
			// Ticks are 100 ns, so 2.16e11 is 6 hours and 3.6e10 is 1 hour: the duration is 6
			// hours plus 18 hours per 180 units above 20. Count 20 gives 6 hours, 200 gives 24
			// hours and 0 gives 4 hours.
			return (long)(2.16e+11 + (count - 20) / 180.0 * 3.6e+10 * 18);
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
			// A zero value, such as an unset start time, is never checked.
			if (value != 0 && !HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
			{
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
			return base.ToString() + " | " + Id + " | " + StartTime + " | " + StartTimeHash + " | " + GetDuration() + " | ";
		}
	}
}
