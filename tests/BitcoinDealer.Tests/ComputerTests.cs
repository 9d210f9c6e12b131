/*
 * Drives the Computer and StorageComputer scenes through the host's button paths and checks the
 * game state behind each screen: farm stats and repairs, the bank and its fee, coin trading,
 * dialog sounds and dragging, the purse, post orders and packages, and the flea market. Each test
 * first calls Start or StartWithSettledRates, which points saved data at a fresh temporary folder
 * and reloads the scene table, so no saved state crosses tests. Tap finds a button by the end of
 * its path in Host.Show's lines, clicks it and steps 0.1 s. Type feeds a number digit by digit
 * through the on-screen keyboard. Every test ends by asserting that StandIn.Errors is empty.
 */
using System;
using System.IO;
using System.Linq;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.App.View;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The computer's jobs, driven like a player through the scene table's Computer scenes.</summary>
    public class ComputerTests
    {
        /// <summary>
        /// Ticks in one hour; package durations, order append times and flea-market start times
        /// below are all in ticks.
        /// </summary>
        private const long Hour = TimeSpan.TicksPerHour;

        /// <summary>
        /// Shortcut to the shared data helper, used to read and write saved keys directly.
        /// </summary>
        private static BitcoinDataHelper Data => BitcoinStaticContainer.BitcoinDataHelper;

        /// <summary>
        /// The default scene is Computer; the storage test passes StorageComputer and the
        /// package-list test passes HomeScene.
        /// </summary>
        private static void Start(string scene = "Computer")
        {
            // A new folder for each run keeps data saved by earlier tests out of this one.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-pc-" + Guid.NewGuid()));
            StandIn.Reset();
            SceneTable.Install();
            StandIn.LoadSceneNow(scene);
            // One 0.1 s frame lets the loaded scene run once before the first tap.
            StandIn.Step(0.1f);
        }

        /// <summary>Starts the Computer and waits for the first rates update (offline: the request is refused);
        /// the next one comes 5 s of game time later.</summary>
        private static void StartWithSettledRates()
        {
            Start();
            bool updated = false;
            Action onUpdate = () => updated = true;
            Branovia.BitcoinDealer.Library.Messenger.AddListener("MessengerKeys_currency_rates_changed", onUpdate);
            // Each wait sleeps 10 ms of real time for the refused request but steps only 0.001 s,
            // so at most 0.5 s of game time passes in all and the next update stays out of the
            // test.
            for (int i = 0; i < 500 && !updated; i++)
            {
                System.Threading.Thread.Sleep(10);
                StandIn.Step(0.001f);
            }
            // Removing the listener stops later rate changes from setting this closed-over flag.
            Branovia.BitcoinDealer.Library.Messenger.RemoveListener("MessengerKeys_currency_rates_changed", onUpdate);
        }

        /// <summary>Clicks the first active button whose path ends with the given part.</summary>
        private static void Tap(string pathEnd)
        {
            // Each shown line starts with the object's path before the first space, and only that
            // part is matched against the end given.
            var line = Host.Show().FirstOrDefault(l => l.Split(' ')[0].EndsWith(pathEnd));
            Assert.True(line != null, "no button " + pathEnd + " in\n" + string.Join("\n", Host.Show()));
            // The click's returned list must be empty. The 0.1 s frame after it lets the click
            // take effect before the screen is read again.
            Assert.Empty(Host.Click(line.Split(' ')[0]));
            StandIn.Step(0.1f);
        }

        /// <summary>
        /// Types the decimal digits in order; for example, 500 taps keyboard/5, keyboard/0 and
        /// keyboard/0. The keyboard must already be open.
        /// </summary>
        private static void Type(long count)
        {
            foreach (char digit in count.ToString())
                Tap("keyboard/" + digit);
        }

        /// <summary>
        /// The whole screen as one string, so a Contains check can match any line.
        /// </summary>
        private static string Screen => string.Join("\n", Host.Show());

        /// <summary>
        /// Creates a farm of the given type and adds it to the inventory. A slot above zero also
        /// places the farm there, while 0 leaves it unplaced.
        /// </summary>
        private static InventoryFarm NewFarm(FarmType type, int slot = 0)
        {
            var farm = ShopUtils.CreateNewFarm(type);
            InventoryUtils.AddFarm(farm);
            if (slot > 0)
                BitcoinStaticContainer.FarmsController.SetFarmToSlot(slot, farm);
            return farm;
        }

        [Fact]
        public void StatsListsTheRoomsFarmsSwitchesThemChangesTheCoinAndRepairs()
        {
            Start();
            var first = NewFarm(FarmType.Type2, 1);
            var second = NewFarm(FarmType.Type1, 2);
            // The slot-10 farm is not counted in the room's list below, which shows two farms.
            NewFarm(FarmType.Type3, 10);
            // $1000 pays for the repairs below: $200 for the Type1 farm, then $500 for both farms.
            CurrencyUtils.AddMoneyCount(1000);

            Tap("statsButton");
            // Rows follow the slots: row 0 is the slot-1 Type2 farm, and row 1 is the slot-2 Type1
            // farm, numbered 2.
            Assert.Contains("Farms: 2. Broken: 0.", Screen);
            Assert.Contains("StatsView(Clone)[1]/numberText \"2\"", Screen);
            Tap("StatsView(Clone)[0]/offButton");
            Assert.False(first.IsWorking());
            Tap("StatsView(Clone)[0]/onButton");
            Assert.True(first.IsWorking());
            // The second icon in the row's currency list switches the farm to Litecoin.
            Tap("StatsView(Clone)[0]/currenciesList/itemPrefab(Clone)/view2/iconImageButton");
            Assert.Equal(Currency.Litecoin, first.GetCurrency());

            // Zero working money left makes the farm count as broken; closing and reopening the
            // stats shows the new count.
            second.SetWorkingMoneyLeft(0);
            Tap("closeButton");
            Tap("statsButton");
            Assert.Contains("Farms: 2. Broken: 1.", Screen);
            Tap("StatsView(Clone)[1]/repairButton");
            Tap("positiveButton");
            // Repairing the Type1 farm costs $200 (1000 → 800) and gives it 1600 working money;
            // its repair button then goes away.
            Assert.Equal(800, CurrencyUtils.GetMoneyCount());
            Assert.Equal(1600, second.GetWorkingMoneyLeft());
            Assert.DoesNotContain("repairButton", Screen);

            first.SetWorkingMoneyLeft(0);
            second.SetWorkingMoneyLeft(0);
            Tap("closeButton");
            Tap("statsButton");
            // Repair all fixes both farms: $300 for the Type2 farm plus $200 for the Type1 farm
            // takes 800 down to 300, and the Type2 farm gets 2400.
            Tap("repairAllButton");
            Tap("positiveButton");
            Assert.Equal(300, CurrencyUtils.GetMoneyCount());
            Assert.Equal(2400, first.GetWorkingMoneyLeft());
            Assert.Contains("Farms: 2. Broken: 0.", Screen);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void StorageComputerStatsListTheStorageFarmsNumberedFromOne()
        {
            Start("StorageComputer");
            NewFarm(FarmType.Type1, 1);
            // Only the slot-12 farm is listed here, numbered 3; the slot-1 farm belongs to the
            // room and is left out.
            NewFarm(FarmType.Type3, 12);
            Tap("statsButton");
            Assert.Contains("Farms: 1. Broken: 0.", Screen);
            Assert.Contains("StatsView(Clone)/numberText \"3\"", Screen);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void BankDepositsAndWithdrawsWithTheTwoPercentFeeOfAtLeastOne()
        {
            Start();
            // With the deposit task done, the task does not cap the amount typed.
            TaskUtils.SetTaskCompleted(Task.PcBankDeposit, true);
            CurrencyUtils.AddMoneyCount(1000);

            Tap("bankWithdrawDialog");
            Tap("depositViewButton");
            Tap("depositCountView/keyboardButton");
            Type(500);
            // Depositing 500 charges 2%, which is $10, to the cash: 1000 - 500 - 10 = 490 left,
            // with 500 in the account.
            Assert.Contains("\"Fee 2%: $10\"", Screen);
            Assert.Contains("depositCashValueText \"$490\"", Screen);
            Assert.Contains("depositAccountValueText \"$500\"", Screen);
            Tap("acceptButton");
            Assert.Equal(490, CurrencyUtils.GetMoneyCount());
            Assert.Equal(500, CurrencyUtils.GetBankMoneyCount());

            Tap("bankWithdrawDialog");
            Tap("withdrawCountView/keyboardButton");
            // Withdrawing 10: 2% is 0.2, raised to the $1 minimum. The account loses 11 (500 →
            // 489) and the cash gains 10 (490 → 500).
            Type(10);
            Assert.Contains("\"Fee 2%: $1\"", Screen);
            Assert.Contains("withdrawAccountValueText \"$489\"", Screen);
            Tap("acceptButton");
            Assert.Equal(500, CurrencyUtils.GetMoneyCount());
            Assert.Equal(489, CurrencyUtils.GetBankMoneyCount());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void BankTakesNoFeeWithNoCommissionAndCapsTheTutorialDepositByTheTaskAndByTheCash()
        {
            Start();
            CurrencyUtils.AddMoneyCount(1000);
            // Stores the task-completion value directly; with this value, a deposit of 999 typed
            // is cut to $300.
            Data.SetLong("TaskController_task_completed_", 1200);

            Tap("bankWithdrawDialog");
            Tap("withdrawViewButton");
            Tap("depositCountView/keyboardButton");
            Type(999);
            Assert.Contains("depositCountView/countText \"$300\"", Screen);
            Tap("acceptButton");
            // $300 plus its $6 fee leaves 1000 - 306 = 694.
            Assert.Equal(694, CurrencyUtils.GetMoneyCount());
            Assert.Equal(300, CurrencyUtils.GetBankMoneyCount());
            // Below the task's cap, the cash with its fee bounds the deposit.
            Data.SetLong("TaskController_task_completed_", 0);
            // AddMoneyCount takes a signed amount, so this sets the cash to exactly 400.
            CurrencyUtils.AddMoneyCount(400 - 694);
            Tap("bankWithdrawDialog");
            Tap("depositCountView/keyboardButton");
            Type(999);
            Tap("acceptButton");
            // All 400 is used: 392 deposited plus an $8 fee, so the account holds 300 + 392 = 692.
            Assert.Equal(0, CurrencyUtils.GetMoneyCount());
            Assert.Equal(692, CurrencyUtils.GetBankMoneyCount());

            // With NoCommission bought and the task done, a 300 withdrawal moves exactly 300: cash
            // 0 → 300, account 692 → 392.
            BitcoinStaticContainer.PremFeaturesState.SetHasPurchase(PremPurchase.NoCommission, true);
            TaskUtils.SetTaskCompleted(Task.PcBankDeposit, true);
            Tap("bankWithdrawDialog");
            Tap("withdrawCountView/keyboardButton");
            Type(300);
            Assert.Contains("\"No fee\"", Screen);
            Tap("acceptButton");
            Assert.Equal(300, CurrencyUtils.GetMoneyCount());
            Assert.Equal(392, CurrencyUtils.GetBankMoneyCount());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void ExchangeBuysAndSellsCoinsAgainstTheAccountAtTheAdjustedRates()
        {
            StartWithSettledRates();
            CurrencyUtils.AddBankMoneyCount(20000);
            var options = BitcoinStaticContainer.GameOptions;
            // The computer's exchange trades at rates 1% worse than the current ones: buying costs
            // 1% more, selling pays 1% less, cut to whole dollars.
            long buyRate = (long) (options.GetCurrentBuyRate(Currency.Bitcoin) * 1.01);
            long sellRate = (long) (options.GetCurrentSellRate(Currency.Bitcoin) * 0.99);

            Tap("exchangeButton");
            Tap("itemPrefab(Clone)[0]/buyButton");
            Tap("countView/keyboardButton");
            // 99999 is more than the account can buy, so the count is held at the most that $20000
            // buys at buyRate.
            Type(99999);
            long max = CurrencyUtils.GetCurrencyForMoney(Currency.Bitcoin, buyRate, 20000);
            // Counts are in ten-thousandths of a coin and are shown with four decimals; for
            // example, 7500 shows as 0.7500 BTC.
            Assert.Contains("countView/countText \"" + (max / 10000.0).ToString("0.0000") + " BTC\"", Screen);
            Tap("PcExchangeCountDialog(Clone)/acceptButton");
            long cost = CurrencyUtils.GetMoneyForCurrency(Currency.Bitcoin, buyRate, max);
            Assert.Equal(max, CurrencyUtils.GetCurrencyCount(Currency.Bitcoin));
            Assert.Contains("Scene/Bitcoin \"" + (max / 10000.0).ToString("0.0000") + " BTC\"", Screen);
            // The cost is taken from the bank account, not from the cash.
            Assert.Equal(20000 - cost, CurrencyUtils.GetBankMoneyCount());

            Tap("itemPrefab(Clone)[0]/sellButton");
            Tap("countView/keyboardButton");
            Type(1000);
            Tap("PcExchangeCountDialog(Clone)/acceptButton");
            Assert.Equal(max - 1000, CurrencyUtils.GetCurrencyCount(Currency.Bitcoin));
            // Selling 1000 units (0.1 BTC) pays their value at the lowered sell rate back into the
            // account.
            Assert.Equal(20000 - cost + CurrencyUtils.GetMoneyForCurrency(Currency.Bitcoin, sellRate, 1000), CurrencyUtils.GetBankMoneyCount());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void PcDialogsPlayTheirSoundsAreDraggedWithinTheScreenAndStayUnderTheBalances()
        {
            Start();
            // The sound player's AudioSource records the last one-shot clip, which is read after
            // each action.
            var sounds = StaticContainer.SoundPlayer.GetComponent<AudioSource>();
            Tap("gameTicTacToeButton");
            Assert.Equal("08_computer_click", sounds.lastOneShot.name);
            // Closes the tic-tac-toe dialog again through the back command.
            Host.Execute("back");
            // The button's click sounds after its dialog's open sound, so the dialog is opened as the button does.
            UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>().ShowPcBankDialog();
            StandIn.Step(0.1f);
            Assert.Equal("22_pc_dialog_open", sounds.lastOneShot.name);
            // With the bank dialog open, the Monero balance line is still the last one shown.
            Assert.StartsWith("Scene/Monero ", Host.Show().Last());

            const string bank = "Scene/PcBankDialog(Clone)";
            var dialog = Host.Find(bank).transform;
            Host.Drag(bank, 100);
            // A 100-pixel drag moves the dialog by 100 screen pixels converted to canvas units, at
            // 2 * ScreenHalfHeight / Screen.height each, checked to three decimals.
            Assert.Equal(100 * 2 * ViewUtils.ScreenHalfHeight / UnityEngine.Screen.height, dialog.localPosition.x, 3);
            Host.Drag(bank, -5000);
            // A drag far past the left edge stops with the dialog's x at -MaxWidth / 2 + 5.
            Assert.Equal(-ViewUtils.MaxWidth / 2 + 5, dialog.localPosition.x, 3);
            Tap("PcBankDialog(Clone)/closeButton");
            // A full second lets the close finish before its sound is checked.
            StandIn.Step(1f);
            Assert.Equal("23_pc_dialog_close", sounds.lastOneShot.name);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void PurseShowsCashCoinsAndRates()
        {
            StartWithSettledRates();
            CurrencyUtils.AddMoneyCount(1234);
            CurrencyUtils.AddCurrencyCount(Currency.Dash, 56);
            Tap("purseButton");
            Assert.Contains("\"1234\"", Screen);
            // Dash is the fourth row (index 3) of the coin list.
            Assert.Contains("itemPrefab(Clone)[3]/counText \"56\"", Screen);
            // The buy rate is shown as whole dollars after "Buy: $".
            Assert.Contains("itemPrefab(Clone)[3]/buyRateText \"Buy: $" + BitcoinStaticContainer.GameOptions.GetCurrentBuyRate(Currency.Dash) + "\"", Screen);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void PostOrdersAppearAndOrderingOneMakesAPackage()
        {
            Start();
            CurrencyUtils.AddMoneyCount(1000);
            Tap("postOrdersButton");
            var orders = PostUtils.GetOrderDatas();
            // A fresh game offers three orders, all for Type1 farms.
            Assert.Equal(3, orders.Count);
            Assert.All(orders, order => Assert.Equal(FarmType.Type1, order.GetFarmType()));

            Tap("PcPostOrderListView(Clone)[0]/orderButton");
            Tap("positiveButton");
            Assert.Equal(1000 - orders[0].GetPrice(), CurrencyUtils.GetMoneyCount());
            var package = Assert.Single(PostUtils.GetPackages());
            // The order becomes a package that travels for 3 hours from now, and one order leaves
            // the list.
            Assert.Equal(3 * Hour, package.GetDuration());
            Assert.InRange(DateTime.UtcNow.Ticks - package.GetStartTime(), 0, TimeSpan.TicksPerMinute);
            Assert.Equal(2, PostUtils.GetOrderDatas().Count);

            Tap("closeButton");
            // Moving the append time back adds orders when the list is reopened: 5 hours back
            // gives 4 orders, and 100 hours back gives 10.
            PostUtils.SetOrderAppendTime(DateTime.UtcNow.Ticks - 5 * Hour);
            Tap("postOrdersButton");
            Assert.Equal(4, PostUtils.GetOrderDatas().Count);
            Tap("closeButton");
            PostUtils.SetOrderAppendTime(DateTime.UtcNow.Ticks - 100 * Hour);
            Tap("postOrdersButton");
            Assert.Equal(10, PostUtils.GetOrderDatas().Count);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void PackagesTravelAVideoHalvesTheWayAndADeliveredOneOpensToAFarm()
        {
            Start();
            // The package starts now, so its whole 3-hour trip is still ahead.
            var package = PostUtils.GetNewPackage(FarmType.Type2);
            package.SetStartTime(DateTime.UtcNow.Ticks);
            PostUtils.AddPackage(package);
            var dialogs = UnityEngine.Object.FindObjectOfType<BitcoinDialogContainer>();

            dialogs.ShowPackagesListDialog();
            // 0.2 s lets the list fill in before its state text is read.
            StandIn.Run(0.2f);
            Assert.Contains("packageStateText \"On the way\"", Screen);
            Tap("videoButton");
            Tap("positiveButton");
            // After the video, the time left is about half of 3 hours: between 89 and 90 minutes,
            // which allows for the time spent since the start.
            Assert.InRange(package.GetStartTime() + 3 * Hour - DateTime.UtcNow.Ticks, 89 * Hour / 60, 90 * Hour / 60);

            package.SetStartTime(DateTime.UtcNow.Ticks - 3 * Hour);
            // A start time 3 hours back completes the trip; saving it lets the reopened list read
            // it.
            PostUtils.SavePackage(package);
            Tap("closeButton");
            dialogs.ShowPackagesListDialog();
            StandIn.Run(0.2f);
            Assert.Contains("packageStateText \"Delivered\"", Screen);
            Tap("buttonOpen");
            // Two seconds cover the opening before the inventory is checked.
            StandIn.Run(2);
            Assert.Empty(PostUtils.GetPackages());
            var farm = Assert.Single(InventoryUtils.GetAllFarms());
            Assert.Equal(FarmType.Type2, farm.GetFarmType());
            // A farm from a package is not of normal duration: it has 2400 working money, a $600
            // price and the Low durability line.
            Assert.False(farm.IsNormalDuration());
            Assert.Equal(2400, farm.GetWorkingMoneyLeft());
            Assert.Equal(600, farm.GetPrice());
            Assert.Contains("descriptionText \"Basic Rig\\nLow durability\"", Screen);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void AnEmptyPackagesListLeadsToTheComputersOrders()
        {
            Start("HomeScene");
            Tap("HUD/postButton");
            // The empty list's button switches to the Computer scene with its orders dialog open.
            Tap("emptyListButton");
            // One more frame lets the scene change finish.
            StandIn.Step(0.1f);
            Assert.Equal("Computer", StandIn.ActiveScene.name);
            Assert.Contains("PcPostOrdersListDialog(Clone)", Screen);
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void FleaMarketListsAFreeFarmForAnHourItsPriceRisesAndTheSalePays()
        {
            Start();
            Tap("fleaMarketButton");
            Tap("addButton");
            // With no farm the picker hides its list and shows the way to the shop.
            Assert.Null(Host.Find("Scene/SelectInventoryDialog(Clone)/listParent"));
            Assert.Contains("SelectInventoryDialog(Clone)/emptyListButton", Screen);
            Tap("SelectInventoryDialog(Clone)/closeButton");
            Tap("PcFleaMarketDialog(Clone)/closeButton");
            var farm = NewFarm(FarmType.Type2);
            Tap("fleaMarketButton");
            Tap("addButton");
            // Listing the Type2 farm starts a one-hour sale at $150, with no complete button until
            // the hour is up.
            Tap("SelectInventoryView(Clone)/selectButton");
            Tap("yesButton");
            var product = Assert.Single(Data.GetFleaMarketProducts());
            Assert.Equal(farm.Id, product.GetFarmId());
            Assert.Equal(Hour, product.GetDuration());
            Assert.Equal(150, product.GetPrice());
            Assert.Contains("priceText \"$150\"", Screen);
            Assert.DoesNotContain("completeButton", Screen);

            // A start time whose hash fails throws once and is reset to now with its hash.
            product.StartTimeHash = "";
            Assert.Throws<SystemException>(() => product.GetStartTime());
            Assert.InRange(product.GetStartTime(), DateTime.UtcNow.Ticks - Hour, DateTime.UtcNow.Ticks);

            // Half an hour in, the price has moved half of the way from 150 to the result price;
            // the upper bound of 51% allows for the time the test takes.
            product.SetStartTime(DateTime.UtcNow.Ticks - Hour / 2);
            // Saving lets the reopened market read the changed start time.
            Data.Save(product);
            Tap("closeButton");
            Tap("fleaMarketButton");
            Assert.InRange(product.GetPrice(), 150 + (product.GetResultPrice() - 150) / 2, 150 + (product.GetResultPrice() - 150) * 51 / 100);

            product.SetStartTime(DateTime.UtcNow.Ticks - Hour);
            Data.Save(product);
            Tap("closeButton");
            Tap("fleaMarketButton");
            // After the full hour the sale can be completed: the cash gets the result price, and
            // both the farm and the listing are removed.
            Tap("completeButton");
            Assert.Equal(product.GetResultPrice(), CurrencyUtils.GetMoneyCount());
            Assert.Empty(InventoryUtils.GetAllFarms());
            Assert.Empty(Data.GetFleaMarketProducts());
            Assert.Empty(StandIn.Errors);
        }
    }
}
