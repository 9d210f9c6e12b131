/*
 * Database row for a farm offered on the flea market, where each stored number is paired with a
 * hash of the row's Id, type name and value. Setters write the value and its hash together.
 * Checked getters recompute the hash and, on a mismatch, reset the value, save the row through the
 * data helper and throw. Because the hash includes Id, Id must be final before any setter runs, or
 * every nonzero value will fail its check later.
 */
namespace Branovia.BitcoinDealer.FleaMarket
{
	using Branovia.BitcoinDealer.App.DataSaving;
	using Branovia.BitcoinDealer.App.Farming;
	using net.branovia.miner.Helpers;
	using SimpleSQL;
	using System;
	using Branovia.BitcoinDealer.App;

	public class FleaMarketProduct
	{
		[PrimaryKey]
		public int Id { get; set; }

		public long StartTime { get;  set; }
		public string StartTimeHash { get;  set; }

		public long Duration { get;  set; }
		public string DurationHash { get;  set; }

		public int FarmId { get;  set; }
		public string FarmIdHash { get;  set; }

		public long Price { get;  set; }
		public string PriceHash { get;  set; }

		public long PriceUpdateTime { get; set; }
		public string PriceUpdateTimeHash { get; set; }

		public long ResultPrice { get; set; }
		public string ResultPriceHash { get; set; }

		public int GetFarmId()
		{
			CheckValue(FarmId, FarmIdHash, ResetFarmId);
			return FarmId;
		}

		public int SetFarmId(int farmId)
		{
			FarmId = farmId;
			FarmIdHash = HashHelper.GetHash(GetStringForHash(FarmId));
			return FarmId;
		}

		private void ResetFarmId()
		{
			FarmId = 0;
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

		private void ResetStartTime()
		{
			SetStartTime(DateTime.UtcNow.Ticks);
		}

		/// <summary>
		/// Returns Duration without the hash check, so it never resets or throws.
		/// </summary>
		public long GetUncheckedDuration()
		{
			return Duration;
		}

		public long GetDuration()
		{
			CheckValue(Duration, DurationHash, ResetDuration);
			return Duration;
		}

		public void SetDuration(long duration)
		{
			Duration = duration;
			DurationHash = HashHelper.GetHash(GetStringForHash(Duration));
		}

		/// <summary>
		/// A corrupted duration becomes zero, which CheckValue accepts on later reads.
		/// </summary>
		private void ResetDuration()
		{
			Duration = 0;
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

		/// <summary>
		/// Checks the current price first, so a corrupted price throws before anything is added,
		/// then rehashes the sum; 500 plus 250 stores 750 with its new hash.
		/// </summary>
		public long AddPrice(long price)
		{
			CheckValue(Price, PriceHash, ResetPrice);
			Price += price;
			PriceHash = HashHelper.GetHash(GetStringForHash(Price));
			return Price;
		}

		private void ResetPrice()
		{
			Price = 0;
		}

		/// <summary>
		/// Returns the stored time without checking its hash.
		/// </summary>
		public long GetPriceUpdateTime()
		{
			return PriceUpdateTime;
		}

		public void SetPriceUpdateTime (long time)
		{
			PriceUpdateTime = time;
			PriceUpdateTimeHash = HashHelper.GetHash(GetStringForHash(PriceUpdateTime));
		}

		private void ResetPriceUpdateTime ()
		{
			PriceUpdateTime = DateTime.UtcNow.Ticks;
		}

		public long GetResultPrice ()
		{
			CheckValue(ResultPrice, ResultPriceHash, ResetResultPrice);
			return ResultPrice;
		}

		public void SetResultPrice ( long price )
		{
			ResultPrice = price;
			ResultPriceHash = HashHelper.GetHash(GetStringForHash(ResultPrice));
		}

		private void ResetResultPrice()
		{
			ResultPrice = 0;
		}

		private void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
		{
			// Zero is always accepted, so a value reset to zero stays readable without a fresh
			// hash.
			if (value != 0 && !HashHelper.GetHash(GetStringForHash(value)).Equals(hash)) {
				var v = value;
				var h = hash;
				var ch = HashHelper.GetHash(GetStringForHash(value));
				resetValueHandler();
				// The reset value is saved before the throw, so the caller gets an exception while
				// the stored row already holds the reset value.
				BitcoinStaticContainer.BitcoinDataHelper.Save(this);
				throw new SystemException("[ERROR] Value corrupted : v=" + value + "; h=" + h + "; ch=" + ch + ";");
			}
		}

		private string GetStringForHash(long value)
		{
			// Id 7 with value 500 gives "7_FleaMarketProduct_500"; GetType reports a subclass name
			// if one is used.
			return Id + "_" + GetType().Name + "_" + value;
		}

		public override string ToString()
		{
			// Lists only Id, start time and duration, each with its hash.
			return base.ToString() + " | " +
				Id + " | " +

				StartTime + " | " +
				StartTimeHash + " | " +

				Duration + " | " +
				DurationHash
				;
		}


		private delegate void ResetValueHandler();
	}
}
