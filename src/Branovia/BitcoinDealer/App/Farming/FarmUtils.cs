/*
 * Manages which inventory farm sits in a slot, tracks how long each farm has mined, and keeps
 * farmed totals and slot unlocks in saved data. A farm counts as running while its start time,
 * taken from the game timer, is positive, and as stopped at 0. SetFarmCurrency, StartMine and
 * StopMine bank the interval since that start into AddTimeInWork before changing the start time,
 * then save the farm. SetSlotFarm stops the farm it replaces through StopMine. OnMoneyAdded and
 * OnCurrencyAdded set the stored flags for slots 5 and 6, which IsSlotUnlocked reads alongside its
 * time-based rules.
 */
using System;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using System.Linq;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Tasks;

namespace Branovia.BitcoinDealer.App.Farming
{
    public static class FarmUtils
    {
        /// <summary>
        /// IsHome compares with &lt;=, so slots 0 through 9 count as home.
        /// </summary>
        public const int HomeFarmsCount = 9;
        public const int StorageEnterFarmsCount = 10;

        private const string FarmedMoneyCount = "FarmUtils_farmed_money_count";
        private const string FarmSlotUnlockPrefPrefix = "FarmUtils_farm_slot_unlocked_";
        /// <summary>
        /// Formatted with a location and a currency, giving one saved counter per pair.
        /// </summary>
        private const string LocationFarmedCountPrefKeyFormat = "FarmUtils_farmed_{0}_{1}";

        /// <summary>
        /// Saves the slot and the new farm's fresh start time. A new farm with no currency gets the
        /// first currency its type can mine. A null newFarm clears the slot to id 0. The previous
        /// farm is stopped last, after the slot already points elsewhere.
        /// </summary>
        public static void SetSlotFarm(FarmSlotState slotState, InventoryFarm newFarm, InventoryFarm prevFarm)
        {
            if(newFarm != null)
            { 
                slotState.SetFarmId(newFarm.Id);
                newFarm.SetStartTime(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer());
                if (newFarm.Currency == Currency.None)
                {
                    var farmTypeItem = FarmTypeItem.Items[newFarm.FarmType];
                    newFarm.SetCurrency(farmTypeItem.CurrencyData.First().Currency);
                }
                BitcoinStaticContainer.BitcoinDataHelper.Save(slotState);
                BitcoinStaticContainer.BitcoinDataHelper.Save(newFarm);
            }
            else
            {
                slotState.SetFarmId(0);
                BitcoinStaticContainer.BitcoinDataHelper.Save(slotState);
            }
            
            if (prevFarm != null)
            {
                StopMine(prevFarm);
            }
        }

        /// <summary>
        /// Banks the time mined so far before restarting the timer, so mining time up to the switch
        /// is recorded before the new currency applies.
        /// </summary>
        public static void SetFarmCurrency(InventoryFarm farm, Currency currency)
        {
            farm.SetCurrency(currency);
            if (farm.GetStartTime() > 0)
            {
                // Example: start time 1000 and game timer 1600 add 600 to the farm's time in work.
                farm.AddTimeInWork(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer() - farm.GetStartTime());
            }

            farm.SetStartTime(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer());
            
            BitcoinStaticContainer.BitcoinDataHelper.Save(farm);
        }

        /// <summary>
        /// The interval is measured up to the current game timer, but the new start is the given
        /// startTime, which may differ from it.
        /// </summary>
        public static void StartMine(InventoryFarm farm, long startTime)
        {
            if (farm.GetStartTime() > 0)
            {
                farm.AddTimeInWork(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer() - farm.GetStartTime());
            }

            farm.SetStartTime(startTime);
            
            BitcoinStaticContainer.BitcoinDataHelper.Save(farm);
        }

        public static void StopMine(InventoryFarm farm)
        {
            if (farm.GetStartTime() > 0)
            {
                farm.AddTimeInWork(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer() - farm.GetStartTime());
            }
            farm.SetStartTime(0);
            
            BitcoinStaticContainer.BitcoinDataHelper.Save(farm);
        }

        /// <summary>
        /// Adds one counter read with GetLong to the per-location dollar counters for Home and
        /// Storage.
        /// </summary>
        public static long GetFarmedMoneyCount()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetLong(FarmedMoneyCount)
                   + GetFarmedCount(Location.Home, Currency.Dollar)
                   + GetFarmedCount(Location.Storage, Currency.Dollar);
        }
        
        public static void AddFarmedMoneyCount(Location location, long count)
        {
            AddFarmedCount(location, Currency.Dollar, count);
        }

        public static long GetFarmedCount(Location location, Currency currency)
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetPrefLongValue(string.Format(LocationFarmedCountPrefKeyFormat, location, currency));
        }
        
        public static void AddFarmedCount(Location location, Currency currency, long count)
        {
            BitcoinStaticContainer.BitcoinDataHelper.AppendPrefLong(string.Format(LocationFarmedCountPrefKeyFormat, location, currency), count);
        }
        
        public static bool IsSlotUnlocked(int slot)
        {
            var firstRun = BitcoinStaticContainer.GetFirstRunTime();
            var currentTime = DateTime.UtcNow.Ticks;
            // With no recorded first run, the elapsed time is 0, so slots 7 to 9 stay locked.
            if (firstRun == 0)
                firstRun = currentTime;
            
            switch (slot)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                    return true;
                case 5:
                    return BitcoinStaticContainer.BitcoinDataHelper.GetLong(FarmSlotUnlockPrefPrefix + Location.Home + 5) > 0;
                case 6:
                    return BitcoinStaticContainer.BitcoinDataHelper.GetLong(FarmSlotUnlockPrefPrefix + Location.Home + 6) > 0;
                case 7:
                    // DateTime ticks are 100 ns, so 864000000000 ticks is one day. Slot 8 needs
                    // three days and slot 9 seven days.
                    return (currentTime - firstRun > 864000000000);
                case 8:
                    return (currentTime - firstRun > 2592000000000);
                case 9:
                    return (currentTime - firstRun > 6048000000000);
                // Any other slot, including negative numbers and numbers above 9, counts as
                // unlocked.
                default:
                    return true;
            }
        }

        public static void OnMoneyAdded()
        {
            // Once the flag is set, the check is skipped and the flag is never cleared here.
            if (BitcoinStaticContainer.BitcoinDataHelper.GetLong(FarmSlotUnlockPrefPrefix + Location.Home + 5) <= 0)
            {
                // The strict > means a combined total of exactly 15000 is not enough. Task.Finish
                // must also be complete.
                if (CurrencyUtils.GetMoneyCount() + CurrencyUtils.GetBankMoneyCount() > 15000 && TaskUtils.IsTaskCompleted(Task.Finish))
                {
                    BitcoinStaticContainer.BitcoinDataHelper.SetLong(FarmSlotUnlockPrefPrefix + Location.Home + 5, 1);
                }
            }
        }

        public static void OnCurrencyAdded()
        {
            if (BitcoinStaticContainer.BitcoinDataHelper.GetLong(FarmSlotUnlockPrefPrefix + Location.Home + 6) <= 0)
            {
                var currencies = new[] { Currency.Bitcoin, Currency.Ethereum, Currency.Litecoin, Currency.Dash, Currency.Monero};
              
                // Every one of the five currencies needs a positive balance; holding four is not
                // enough.
                if (currencies.All(c => CurrencyUtils.GetCurrencyCount(c) > 0))
                {
                    BitcoinStaticContainer.BitcoinDataHelper.SetLong(FarmSlotUnlockPrefPrefix + Location.Home + 6, 1);
                }
            }
        }
        
        public static bool IsHome(int slot)
        {
            return slot <= HomeFarmsCount;
        }
    }
}
