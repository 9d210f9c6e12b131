// The farm rooms' jobs: slots, mining, electricity, selling, the storage room and the map.
using System;
using System.IO;
using System.Linq;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The farm rooms, their electricity, the inventory and the map, driven in the scenes the start builds.</summary>
    public class FarmingTests : IDisposable
    {
        /// <summary>
        /// Ticks in one hour; the game clock and the farm start times below use the same ticks.
        /// </summary>
        private const long Hour = TimeSpan.TicksPerHour;
        private static BitcoinDataHelper Data => BitcoinStaticContainer.BitcoinDataHelper;

        public FarmingTests()
        {
            // Each test instance points PERSISTENT_DATA_PATH at a fresh temporary folder of its
            // own, so the saves of one test are not read by another.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-farm-" + Guid.NewGuid()));
        }

        public void Dispose()
        {
            // Fails with every logged error joined into the message, then resets so the next test
            // starts clean.
            Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));
            StandIn.Reset();
        }

        /// <summary>Loads a scene; a game clock of ten hours stands for an older install's stored clock.</summary>
        private static void Load(string scene)
        {
            StandIn.Reset();
            SceneTable.Install();
            // The clock key gets ten hours and its update key the current UTC ticks; start times
            // such as Now - Hour used by the tests then stay above zero.
            PlayerPrefs.SetString("FarmTimeKeeper_timer", (10 * Hour).ToString());
            PlayerPrefs.SetString("FarmTimeKeeper_update_time", DateTime.UtcNow.Ticks.ToString());
            StandIn.LoadSceneNow(scene);
        }

        /// <summary>
        /// Read after Load, so it follows the ten-hour clock plus any time stepped since.
        /// </summary>
        private static long Now => BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer();

        private static InventoryFarm AddFarm(FarmType type, long workingMoney = 0)
        {
            var farm = ShopUtils.CreateNewFarm(type);
            // A value of zero or less keeps the budget that CreateNewFarm gave; the mining test
            // expects 4000 for a fresh Type1.
            if (workingMoney > 0)
                farm.SetWorkingMoneyLeft(workingMoney);
            InventoryUtils.AddFarm(farm);
            return farm;
        }

        /// <summary>A farm stored in a slot, mining since the given game time, as a save holds it.</summary>
        private static InventoryFarm SavedInSlot(int slot, FarmType type, long startTime, long workingMoney = 0)
        {
            var farm = AddFarm(type, workingMoney);
            // The slot state takes the farm id before the farm gets its coin and start time;
            // FarmIn reads that id back, and 0 means the slot is empty.
            var state = Data.GetSlotState(slot);
            state.SetFarmId(farm.Id);
            Data.Save(state);
            // The farm mines the first coin its type lists; for Type1 the mining test shows this
            // is DASH.
            farm.SetCurrency(FarmTypeItem.Items[type].CurrencyData.First().Currency);
            farm.SetStartTime(startTime);
            Data.Save(farm);
            return farm;
        }

        private static int FarmIn(int slot) => Data.GetSlotState(slot).GetFarmId();

        private static string Screen() => string.Join("\n", Host.Show());

        /// <summary>Clicks the first thing on screen whose path ends so.</summary>
        private static void Tap(string pathEnd)
        {
            // Each line Show returns starts with an object path; the first line that matches wins,
            // so a short ending such as "payButton" hits whichever matching line is listed first.
            var line = Host.Show().First(l => l.Split(' ')[0].EndsWith(pathEnd));
            // Click returns its problems as a collection; an empty one means the click landed.
            Assert.Empty(Host.Click(line.Split(' ')[0]));
        }

        [Fact]
        public void HomeSlotTakesAFarmFromThePickerOrTheInventoryAndLockedSlotsSayWhy()
        {
            Load("HomeScene");
            // A short step lets the scene finish starting before farms are added.
            StandIn.Step(0.1f);
            var small = AddFarm(FarmType.Type1);
            var big = AddFarm(FarmType.Type2);

            Tap("farm1/setupButton");
            // The picker's first row is the Type2 farm even though it was added second, and
            // choosing it sets the farm working.
            Tap("SelectInventoryView(Clone)[0]/selectButton");
            Assert.Equal(big.Id, FarmIn(1));
            Assert.True(big.IsWorking());

            Tap("HUD/inventoryButton");
            // With slot 1 taken, row 0 is the small farm; applying it makes the setup button of
            // the next free slot pulse until that button is tapped.
            Tap("InventoryView(Clone)[0]/applyButton");
            var pulse = Host.Find("Scene/FarmViews/farm2/setupButton").GetComponent<FarmButtonPulse>();
            Assert.True(pulse.Active);
            Tap("farm2/setupButton");
            Assert.Equal(small.Id, FarmIn(2));
            Assert.False(pulse.Active);

            Tap("HUD/inventoryButton");
            // Row 0 is the Type2 farm again, now placed; removing it clears slot 1 and stops the
            // farm.
            Tap("InventoryView(Clone)[0]/removeButton");
            Assert.Equal(0, FarmIn(1));
            Assert.False(big.IsWorking());

            // A locked slot answers a tap with the reason it is shut: a money bar, owning every
            // coin, or time.
            Tap("farm5/setupButton");
            Assert.Contains("over $15,000", Screen());
            Tap("farm6/setupButton");
            Assert.Contains("Own some of every coin", Screen());
            Tap("farm7/setupButton");
            Assert.Contains("This slot opens later", Screen());
        }

        [Fact]
        public void SlotsFiveToNineOpenByMoneyAndTutorialCoinsAndDays()
        {
            Load("HomeScene");
            StandIn.Step(0.1f);
            CurrencyUtils.AddMoneyCount(16000);
            // Holding more than $15,000 is not enough on its own; the Finish task must also be
            // done.
            Assert.False(FarmUtils.IsSlotUnlocked(5));
            TaskUtils.SetTaskCompleted(Task.Finish, true);
            CurrencyUtils.AddMoneyCount(1);
            Assert.True(FarmUtils.IsSlotUnlocked(5));

            // Four of the coins leave slot 6 shut, and Monero, the fifth, opens it.
            foreach (var currency in new[] { Currency.Bitcoin, Currency.Ethereum, Currency.Litecoin, Currency.Dash })
                CurrencyUtils.AddCurrencyCount(currency, 1);
            Assert.False(FarmUtils.IsSlotUnlocked(6));
            CurrencyUtils.AddCurrencyCount(Currency.Monero, 1);
            Assert.True(FarmUtils.IsSlotUnlocked(6));

            // Two days since the first run open slot 7 but not slots 8 or 9.
            BitcoinStaticContainer.SetFirstRunTime(DateTime.UtcNow.Ticks - 2 * TimeSpan.TicksPerDay);
            Assert.Equal(new[] { true, false, false }, new[] { 7, 8, 9 }.Select(FarmUtils.IsSlotUnlocked));
        }

        [Fact]
        public void FarmMinesItsBatchesIntoCountersAndBudgetAndBreaksAtZero()
        {
            Load("HomeScene");
            var farm = SavedInSlot(1, FarmType.Type1, Now - Hour);
            // Slot 10 counts under Location.Storage; a budget of 1 covers at most one batch.
            var spent = SavedInSlot(10, FarmType.Type3, Now - Hour, 1);
            int broken = 0;
            Action onBroken = () => broken++;
            // Counts the broken-farm announcements; the listener is removed at the end so the
            // closure does not stay on the shared Messenger.
            Messenger.AddListener("MessengerKeys_farm_broken", onBroken);
            StandIn.Step(0.1f);

            // Type1 mines DASH: an hour holds whole batches of ten units of Duration ticks each.
            long duration = FarmTypeItem.Items[FarmType.Type1].GetDuration(Currency.Dash);
            // Integer division drops a partial batch: 8 whole batches of ten in the hour give the
            // asserted 80 units.
            long units = Hour / (duration * 10) * 10;
            Func<Currency, long, long> money = (c, n) => CurrencyUtils.GetMoneyForCurrency(c, BitcoinStaticContainer.GameOptions.GetCurrentRealRate(c), n);
            long earned = money(Currency.Dash, units);
            Assert.Equal(80, units);
            Assert.Equal(units, FarmUtils.GetFarmedCount(Location.Home, Currency.Dash));
            // 80 units show as 0.80, so the screen counts DASH in hundredths.
            Assert.Contains("Dash/balance \"0.80 DASH\"", Screen());
            Assert.Contains("Dash/farmed \"0.80 DASH\"", Screen());
            Assert.Equal(earned, FarmUtils.GetFarmedCount(Location.Home, Currency.Dollar));
            // The fresh Type1 budget of 4000 goes down by exactly the dollar value mined.
            Assert.Equal(4000 - earned, farm.GetWorkingMoneyLeft());
            Assert.True(farm.IsWorking());
            var rig = Host.Find("Scene/FarmViews/farm1").GetComponentInChildren<Spine.Unity.SkeletonAnimation>();
            // A working farm's rig plays its "top" animation.
            Assert.Equal("top", rig.state.GetCurrent(0).Animation.name);

            // The spent storage farm paid one batch, then broke: switched off and announced.
            var coin = FarmTypeItem.Items[FarmType.Type3].CurrencyData.First().Currency;
            // Ten units is the single batch the budget of 1 paid for.
            Assert.Equal(10, CurrencyUtils.GetCurrencyCount(coin));
            Assert.Equal(money(coin, 10), FarmUtils.GetFarmedCount(Location.Storage, Currency.Dollar));
            // The budget falls to 0 and the farm switches off, which fires the broken message
            // once.
            Assert.Equal(0, spent.GetWorkingMoneyLeft());
            Assert.False(spent.IsWorking());
            Assert.Equal(1, broken);
            Messenger.RemoveListener("MessengerKeys_farm_broken", onBroken);
        }

        [Fact]
        public void ElectricityIsMeteredBilledAndPaidAndAnOldBigBillIsForced()
        {
            Load("HomeScene");
            SavedInSlot(1, FarmType.Type1, Now);
            // Backdating the Home counter's update time by an hour makes the first step meter one
            // hour of the farm's draw.
            ElectricityUtils.SetUpdateTime(ElectricityUtils.CounterType.Home, Now - Hour);
            StandIn.Step(0.1f);
            // An hour of a 20 kW farm: 20,000 Wh at $2 a kWh.
            Assert.InRange(ElectricityUtils.GetUsedCountMicroWH(ElectricityUtils.CounterType.Home), 20_000_000_000L, 20_100_000_000L);

            Tap("electricityCounter");
            Assert.Contains("consumedText \"20000 Wh\"", Screen());
            // 20 kWh at $2 gives the $40 bill; with no money the first pay is refused.
            Assert.Contains("summText \"$40\"", Screen());
            Tap("payButton");
            Assert.Contains("Not enough money", Screen());
            CurrencyUtils.AddMoneyCount(100);
            Tap("payButton");
            // $100 − $40 = $60.
            Assert.Equal(60, CurrencyUtils.GetMoneyCount());
            // The paid count now covers the metered 20,000,000,000 µWh, so the next pay finds
            // nothing owed.
            Assert.True(ElectricityUtils.GetPaidCount(ElectricityUtils.CounterType.Home) >= 20_000_000_000L);
            Tap("electricityCounter");
            Tap("payButton");
            Assert.Contains("Nothing to pay", Screen());

            // $1,200 unpaid for eight days: entering Home forces the bill, without a way to close it.
            ElectricityUtils.AddUsedCount(ElectricityUtils.CounterType.Home, 600_000_000_000L);
            // 600,000,000,000 µWh is 600 kWh, or $1,200 at $2; together with a last payment eight
            // days back, this forces the bill on the next Home load.
            ElectricityUtils.SetLastPayTime(ElectricityUtils.CounterType.Home, DateTime.UtcNow.Ticks - 8 * TimeSpan.TicksPerDay);
            CurrencyUtils.AddMoneyCount(2000);
            // Reloading Home is what runs the check made on entering.
            StandIn.LoadSceneNow("HomeScene");
            StandIn.Run(0.2f);
            Assert.Contains("electricityDialog(Clone)/payButton", Screen());
            Assert.DoesNotContain("cancelButton", Screen());
            Tap("payButton");
            // $60 + $2,000 = $2,060, less the $1,200 and the small extra the Home farm metered
            // since the last payment, at most a dollar.
            Assert.InRange(CurrencyUtils.GetMoneyCount(), 2060 - 1201, 2060 - 1200);
        }

        [Fact]
        public void FarmSellsForHalfItsBudgetShareOnlyAfterTheTutorialAllowsIt()
        {
            Load("HomeScene");
            // The farm has 2000 of working money left.
            SavedInSlot(1, FarmType.Type1, Now, 2000);
            StandIn.Step(0.1f);
            Tap("HUD/inventoryButton");
            // Until HomeApplyFarms is done, selling is refused with a message, and positiveButton
            // only closes it.
            Tap("InventoryView(Clone)/sellButton");
            Assert.Contains("once you have put your first farms to work", Screen());
            Tap("positiveButton");

            TaskUtils.SetTaskCompleted(Task.HomeApplyFarms, true);
            Tap("InventoryView(Clone)/sellButton");
            Assert.Contains("Sell this farm for $250?", Screen());
            Tap("positiveButton");
            // The sale pays $250 into an empty wallet, removes the farm and frees slot 1.
            Assert.Equal(250, CurrencyUtils.GetMoneyCount());
            Assert.Empty(InventoryUtils.GetAllFarms());
            Assert.Equal(0, FarmIn(1));
        }

        [Fact]
        public void MapSelectsOnTheFirstTapEntersOnTheSecondSellsTheStorageAndCarsDrive()
        {
            Load("CityScene");
            StandIn.Step(0.1f);
            // The GameMovingObjectZ objects are the cars.
            var cars = UnityEngine.Object.FindObjectsOfType<GameMovingObjectZ>();
            var start = cars.Select(c => c.transform.position.x).ToArray();
            StandIn.Run(1f);
            // After one second the cars have moved yet stayed between x -10 and 10.
            Assert.All(cars.Select(c => c.transform.position), p => Assert.InRange(p.x, -10f, 10f));
            Assert.NotEqual(start, cars.Select(c => c.transform.position.x).ToArray());

            // One tap only selects: Shop becomes Selected and every other map button NotSelected.
            Tap("Scene/Shop");
            var states = UnityEngine.Object.FindObjectsOfType<StateMapButtonAnim>();
            Assert.Equal(StateMapButtonAnim.State.Selected, states.Single(s => s.Location == Location.Shop).CurrentState);
            Assert.All(states.Where(s => s.Location != Location.Shop), s => Assert.Equal(StateMapButtonAnim.State.NotSelected, s.CurrentState));

            CurrencyUtils.AddMoneyCount(60000);
            Tap("Scene/Storage");
            // A second tap on the selected Storage tries to enter it; since no storage is owned
            // yet, it offers to buy one.
            Tap("Scene/Storage");
            Assert.Contains("Buy a storage for $50000?", Screen());
            Tap("positiveButton");
            StandIn.Step(0.1f);
            Assert.Equal("StorageScene", StandIn.ActiveScene.name);
            // $60,000 − $50,000.
            Assert.Equal(10000, CurrencyUtils.GetMoneyCount());
        }

        [Fact]
        public void StorageHoldsFarmsInItsOwnSlotsWithItsOwnCounter()
        {
            Load("StorageScene");
            SavedInSlot(10, FarmType.Type1, Now);
            var free = AddFarm(FarmType.Type2);
            // $1,200 of storage power (at $4 a kWh) unpaid for eight days: entering forces the storage bill.
            ElectricityUtils.AddUsedCount(ElectricityUtils.CounterType.Storage, 300_000_000_000L);
            ElectricityUtils.SetLastPayTime(ElectricityUtils.CounterType.Storage, DateTime.UtcNow.Ticks - 8 * TimeSpan.TicksPerDay);
            CurrencyUtils.AddMoneyCount(2000);
            // Running the StorageScene runs its entry check, which forces the storage bill: 300
            // kWh at $4 is $1,200.
            StandIn.Run(0.2f);
            Assert.Contains("summText \"$1200\"", Screen());
            Assert.DoesNotContain("cancelButton", Screen());
            Tap("payButton");
            // $2,000 − $1,200.
            Assert.Equal(800, CurrencyUtils.GetMoneyCount());
            // Slot 10 is shown as number 1.
            Assert.Contains("farm10/numberText \"1\"", Screen());

            Tap("farm11/setupButton");
            // The picker has a single row here, so its path carries no [0] index.
            Tap("SelectInventoryView(Clone)/selectButton");
            Assert.Equal(free.Id, FarmIn(11));
            Tap("electricityCounter");
            // The storage counter bills $4 a kWh, twice the Home rate.
            Assert.Contains("costText \"$4\"", Screen());

            Tap("Scene/pcButton");
            StandIn.Step(0.1f);
            Assert.Equal("StorageComputer", StandIn.ActiveScene.name);
        }
    }
}
