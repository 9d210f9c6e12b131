/*
 * Keeps the electricity meters for the home and storage counters in the saved-data helper. Each
 * counter has its own four preference keys and its own price per kWh. The used counts gather
 * unpaid micro-watt-hours and the paid counts gather what has been settled. Two timestamps track
 * the last payment, in real UTC ticks, and the last usage update, in game time.
 * NeedForcePayElectricity combines these to decide when a bill must be paid.
 */
using System;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Farming
{
	public static class ElectricityUtils
	{
		public enum CounterType
		{
			Home,
			Storage
		}
		
		public const long PriceForHomeKWH = 2;
		public const long PriceForStorageKWH = 4;

		/// <summary>
		/// Dividing µWh by MicroInKilo (10^9) gives kWh, and dividing by MicroInOne (10^6) gives
		/// whole units.
		/// </summary>
		public const long MicroInKilo = 1000000000;
		public const long MicroInOne = 1000000;
		
		/// <summary>
		/// Seven days in DateTime ticks; a bill unpaid for longer than this can be forced.
		/// </summary>
		public const long MaxPayInterval = TimeSpan.TicksPerDay * 7;

		private struct CounterTypePrefs
		{
			public readonly string UsedPrefKey;
			public readonly string PaidValuePrefKey;
			public readonly string PayTimePrefKey;
			public readonly string UpdateTimePrefKey;
			public readonly long Price;

			public CounterTypePrefs(string usedPrefKey, string paidValuePrefKey, string payTimePrefKey, string updateTimePrefKey, long price)
			{
				UsedPrefKey = usedPrefKey;
				PaidValuePrefKey = paidValuePrefKey;
				PayTimePrefKey = payTimePrefKey;
				UpdateTimePrefKey = updateTimePrefKey;
				Price = price;
			}
		}

		private static readonly CounterTypePrefs HomeCounterPrefs = new CounterTypePrefs("ElectricityUtils_electricity_used"
			, "ElectricityUtils_electricity_paid_count"
			, "ElectricityUtils_pay_time"
			, "ElectricityUtils_electricity_time"
			, PriceForHomeKWH);
		
		private static readonly CounterTypePrefs StorageCounterPrefs = new CounterTypePrefs("ElectricityUtils_storage_electricity_used"
			, "ElectricityUtils_storage_electricity_paid_count"
			, "ElectricityUtils_storage_pay_time"
			, "ElectricityUtils_storage_electricity_time"
			, PriceForStorageKWH);

		public static long GetPriceForKWH(CounterType counterType)
		{
			return GetPrefs(counterType).Price;
		}
		
		public static long GetUsedCountMicroWH(CounterType counterType)
		{
			return StaticContainer.DataHelper.GetLong(GetPrefs(counterType).UsedPrefKey);
		}

		public static long AddUsedCount(CounterType counterType, long count)
		{
			return StaticContainer.DataHelper.AppendLong(GetPrefs(counterType).UsedPrefKey, count);
		}

		public static long GetPaidCount(CounterType counterType)
		{
			return StaticContainer.DataHelper.GetLong(GetPrefs(counterType).PaidValuePrefKey);
		}

		public static long AddPaidCount(CounterType counterType, long count)
		{
			return StaticContainer.DataHelper.AppendLong(GetPrefs(counterType).PaidValuePrefKey, count);
		}

		/// <summary>
		/// A stored value of zero or less means no payment has been recorded. In that case the
		/// current UTC time is saved and returned, so the seven-day interval counts from this first
		/// read.
		/// </summary>
		public static long GetLastPayTime(CounterType counterType)
		{
			var existingValue = StaticContainer.DataHelper.GetLong(GetPrefs(counterType).PayTimePrefKey);
			if (existingValue > 0)
			{
				return existingValue;
			}

			var utcNow = DateTime.UtcNow.Ticks;

			SetLastPayTime(counterType, utcNow);

			return utcNow;
		}

		public static bool NeedForcePayElectricity(CounterType counterType)
		{
			// All three conditions must hold: no nuclear reactor, a bill above 1000 money (price ×
			// µWh / 10^9), and more than seven days since the last payment. Example: at home price
			// 2, the used count must exceed 5 × 10^11 µWh. Because of short-circuiting,
			// GetLastPayTime and its write on first read run only when the first two conditions
			// pass.
			return !BitcoinStaticContainer.PremFeaturesState.HasPurchase(PremPurchase.NuclearReactor)
			       && GetPriceForKWH(counterType) * GetUsedCountMicroWH(counterType)/ (double) ElectricityUtils.MicroInKilo > 1000
			       && DateTime.UtcNow.Ticks - GetLastPayTime(counterType) > MaxPayInterval;
		}

		public static void SetLastPayTime(CounterType counterType, long time)
		{
			StaticContainer.DataHelper.SetLong(GetPrefs(counterType).PayTimePrefKey, time);
		}

		private static CounterTypePrefs GetPrefs(CounterType counterType)
		{
			switch (counterType)
			{
				case CounterType.Home:
					return HomeCounterPrefs;
				
				case CounterType.Storage:
					return StorageCounterPrefs;
				
				default:
					// Any value outside the two defined counters throws.
					throw new ArgumentOutOfRangeException("counterType", counterType, null);
			}
		}

		public static long GetUpdateTime(CounterType counterType)
		{
			var existingValue = StaticContainer.DataHelper.GetLong(GetPrefs(counterType).UpdateTimePrefKey);
			
			// If no update time is stored, the current game timer is returned, so the first usage
			// update measures zero elapsed time.
			return existingValue > 0 ? existingValue : BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer();
		}

		public static void SetUpdateTime(CounterType counterType, long gameTime)
		{
			StaticContainer.DataHelper.SetLong(GetPrefs(counterType).UpdateTimePrefKey, gameTime);
		}
	}
}
