/*
 * Static helpers over the farm records in BitcoinStaticContainer.BitcoinDataHelper. The list
 * queries sort farms by whether their ids appear among slot states, flea-market products or both.
 * The save and delete calls pass straight through to that helper. The price and mining figures
 * come from each farm type's FarmTypeItem entry. The filtered sequences are deferred LINQ, so the
 * farm filter runs when a caller enumerates the result.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;

namespace Branovia.BitcoinDealer.App.Inventory
{
    public static class InventoryUtils
    {
        public static IEnumerable<InventoryFarm> GetAllFarms()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetFarms();
        }

        /// <summary>
        /// Excludes only farms listed on the flea market, so farms sitting in slots are still
        /// returned.
        /// </summary>
        public static IEnumerable<InventoryFarm> GetInventoryFarms()
        {
            IEnumerable<int> usedFarmIds = BitcoinStaticContainer.BitcoinDataHelper.GetFleaMarketProducts()
                .Select(product => product.GetFarmId());
            return BitcoinStaticContainer.BitcoinDataHelper.GetFarms()
                .Where(farm => !usedFarmIds.Contains(farm.Id));
        }

        /// <summary>
        /// A farm is free only if neither slots nor flea market use its id. Example: slots hold 1,
        /// market holds 3, farms 1..4 give 2 and 4.
        /// </summary>
        public static IEnumerable<InventoryFarm> GetFreeFarms()
        {
            List<int> usedFarmIds = BitcoinStaticContainer.BitcoinDataHelper.GetSlotStates()
                .Select(state => state.GetFarmId())
                .ToList();
            usedFarmIds.AddRange(BitcoinStaticContainer.BitcoinDataHelper.GetFleaMarketProducts()
                .Select(product => product.GetFarmId()));
            return BitcoinStaticContainer.BitcoinDataHelper.GetFarms()
                .Where(farm => !usedFarmIds.Contains(farm.Id));
        }

        public static IEnumerable<InventoryFarm> GetWorkingFarms()
        {
            List<int> usedFarmIds = BitcoinStaticContainer.BitcoinDataHelper.GetSlotStates()
                .Select(state => state.GetFarmId())
                .ToList();
            return BitcoinStaticContainer.BitcoinDataHelper.GetFarms()
                .Where(farm => usedFarmIds.Contains(farm.Id));
        }

        public static InventoryFarm GetFarm(int id)
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetFarm(id);
        }

        /// <summary>
        /// Adding and saving share one path.
        /// </summary>
        public static void AddFarm(InventoryFarm farm)
        {
            SaveFarm(farm);
        }

        public static void SaveFarm(InventoryFarm farm)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(farm);
        }

        public static void DeleteFarm(InventoryFarm farm)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Delete(farm);
        }

        /// <summary>
        /// Each currency entry yields money for 3.6e10 / Duration at the current real rate, and the
        /// entries are averaged and then truncated. Example: Duration 1.2e10 passes 3.
        /// </summary>
        public static long GetApproximateMinePerHour(FarmTypeItem item)
        {
            return (long)item.CurrencyData.Average(data =>
                CurrencyUtils.GetMoneyForCurrency(data.Currency, BitcoinStaticContainer.GameOptions.GetCurrentRealRate(data.Currency), 3.6e10 / data.Duration.Value));
        }

        /// <summary>
        /// Half the price scaled by the share of working money left, computed in double before the
        /// cast. With Price 1000, WorkingMoney 200 and 50 left, this gives 125.
        /// </summary>
        public static long GetSellPrice(InventoryFarm farm)
        {
            FarmTypeItem farmItem = FarmTypeItem.Items[farm.FarmType];
            return (long)(0.5 * farmItem.Price.Value * farm.GetWorkingMoneyLeft() / farmItem.WorkingMoney.Value);
        }

        /// <summary>
        /// Half the price, cut to 40% of that when IsNormalDuration is false: Price 1000 gives 500
        /// or 200.
        /// </summary>
        public static long GetRepairPrice(InventoryFarm farm)
        {
            return (long)(FarmTypeItem.Items[farm.FarmType].Price.Value * 0.5d * (farm.IsNormalDuration() ? 1 : 0.4));
        }

        public static long GetFarmRepairWorkingMoney(InventoryFarm farm)
        {
            return (long)(FarmTypeItem.Items[farm.FarmType].WorkingMoney.Value * (farm.IsNormalDuration() ? 1 : 0.4));
        }

        /// <summary>
        /// Types outside NormalFarmTypes and Type1 to Type3 are always unlocked. Other types need
        /// farmed money strictly above twice the price, so Price 500 needs 1001.
        /// </summary>
        public static bool IsFarmUnlocked(FarmType farmType)
        {
            return !FarmTypeItem.NormalFarmTypes.Contains(farmType)
                   || farmType == FarmType.Type1
                   || farmType == FarmType.Type2
                   || farmType == FarmType.Type3
                   || FarmUtils.GetFarmedMoneyCount() > FarmTypeItem.Items[farmType].Price.Value * 2;
        }
    }
}
