/*
 * Price and duration rules for listing an inventory farm on the flea market, read from the farm
 * type's catalog entry.
 */
namespace Branovia.BitcoinDealer.FleaMarket
{
	using Branovia.BitcoinDealer.App.DataSaving;
	using Branovia.BitcoinDealer.App.Farming;
	using System;
	using UnityEngine;

	public static class FleaMarketUtils
	{
		public static long GetStartPrice(InventoryFarm farm)
		{
			FarmTypeItem farmTypeItem = FarmTypeItem.Items[farm.FarmType];
			long farmPrice = farmTypeItem.Price.Value;
			long farmTypeWorkingMoney = farmTypeItem.WorkingMoney.Value;
			// Ten percent of the new price, scaled by the working money left: a price of 10000
			// with 500 of 1000 left gives 10000 × 0.5 × 0.1 = 500.
			return (long) ((double) farmPrice * (double) farm.GetWorkingMoneyLeft() / farmTypeWorkingMoney * 0.1);
		}

		public static long GetResultPrice(FarmType farmType)
		{
			// r runs from 0 to 99, so the result is 30% of the type's price 5% of the time, 40%
			// for 15%, 50% for 20%, 60% for 30%, 70% for 15%, 80% for 11% and 90% for 4%.
			int r = UnityEngine.Random.RandomRange(0, 100);
			if (r < 5)
				return (long) ( FarmTypeItem.Items[farmType].Price.Value * 0.3 ); // Minimum
			else if (r < 20)
				return (long) ( FarmTypeItem.Items[farmType].Price.Value * 0.4 );
			else if (r < 40)
				return (long) ( FarmTypeItem.Items[farmType].Price.Value * 0.5 );
			else if (r < 70)
				return (long) ( FarmTypeItem.Items[farmType].Price.Value * 0.6 );
			else if (r < 85)
				return (long) ( FarmTypeItem.Items[farmType].Price.Value * 0.7 );
			else if (r < 96)
				return (long) ( FarmTypeItem.Items[farmType].Price.Value * 0.8 );
			return (long) ( FarmTypeItem.Items[farmType].Price.Value * 0.9 ); // Maximum
		}

		// 1h
		public static long GetDuration(InventoryFarm farm)
		{
			return TimeSpan.TicksPerHour;
		}
	}
}
