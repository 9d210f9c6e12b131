/*
 * Walks the tutorial task chain through the scenes the start builds. Each test gets a fresh data
 * path and a reset runtime with the scene table installed, loads scenes followed by two short
 * steps, and reads the current task's text from its line under Scene/TaskParent. CompletedUpTo
 * marks tasks done so a test can begin mid-tutorial, and money is added directly through
 * CurrencyUtils. Click here does not advance time, so the assertions that follow see only what the
 * click itself applied. Each test ends by checking that StandIn recorded no errors.
 */
using System;
using System.IO;
using System.Linq;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Tasks;
using UnityEngine;
using Object = UnityEngine.Object;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The tutorial's jobs through the TaskController of the scenes the start builds.</summary>
    public class TasksTests : IDisposable
    {
        /// <summary>
        /// The cloned bank dialog's path, which every Deposit click is built on.
        /// </summary>
        private const string Bank = "Scene/PcBankDialog(Clone)";

        public TasksTests()
        {
            // The data path is set before Reset and Install, so the scenes loaded later save under
            // this test's own directory.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-tasks-" + Guid.NewGuid()));
            StandIn.Reset();
            SceneTable.Install();
        }

        public void Dispose()
        {
            StandIn.Reset();
        }

        private static void Load(string scene)
        {
            StandIn.LoadSceneNow(scene);
            StandIn.Step(0.1f);
            StandIn.Step(0.1f);
        }

        private static string Screen()
        {
            return string.Join("\n", Host.Show());
        }

        private static void Click(string path)
        {
            Assert.Empty(Host.Click(path));
        }

        /// <summary>The text of the task on screen, or null.</summary>
        private static string TaskText()
        {
            // SingleOrDefault throws if two task text lines show, so it also checks that at most
            // one task view is on screen; the result keeps the opening quote onward, which is why
            // expected texts include their quotes.
            var line = Host.Show().SingleOrDefault(l => l.StartsWith("Scene/TaskParent/") && l.Contains("/text \""));
            return line == null ? null : line.Substring(line.IndexOf('"'));
        }

        /// <summary>Clicks the task view's action (or skip) button.</summary>
        private static void ClickTask(string button = "actionButton")
        {
            // Matches the TaskParent prefix and the button name; Single fails if the view is
            // absent or shown twice.
            Click(Host.Show().Select(l => l.Split(' ')[0]).Single(p => p.StartsWith("Scene/TaskParent/") && p.EndsWith("/" + button)));
        }

        /// <summary>Marks the tasks up to the given one completed, as a game that got so far has them.</summary>
        private static void CompletedUpTo(Task last)
        {
            // Compares Task values, so every task whose enum value is at most last is marked, and
            // only tasks listed in TaskItem.Items.
            foreach (var task in TaskItem.Items.Keys.Where(t => t <= last))
                TaskUtils.SetTaskCompleted(task, true);
        }

        private static void Deposit(string digits)
        {
            Click(Bank + "/depositViewButton");
            Click(Bank + "/depositCountView/keyboardButton");
            // Each character presses the key named by it, so "600" presses 6, 0 and 0.
            foreach (var digit in digits)
                Click(Bank + "/keyboard/" + digit);
            Click(Bank + "/acceptButton");
        }

        [Fact]
        public void ANewGameShowsTheFirstTaskAtHomeAndEachStepDoneShowsTheNextInItsScene()
        {
            Load("HomeScene");
            Assert.Equal("\"Hi! Let's build a crypto mining business. I'll show you around.\"", TaskText());
            ClickTask();
            Assert.True(TaskUtils.IsTaskCompleted(Task.HomeGreeting));
            Assert.Equal("\"The menu: sound, language, saving and more.\"", TaskText());
            // Four more action clicks finish the home steps and reach MapInfo, whose text shows
            // only in CityScene, so none shows at home.
            for (int i = 0; i < 4; i++)
                ClickTask();
            Assert.Equal(Task.MapInfo, TaskUtils.GetCurrentTask());
            Assert.Null(TaskText());
            Load("CityScene");
            Assert.StartsWith("\"This is the city map.", TaskText());

            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void BuyingTwoFarmsInTheShopThenOpeningTheInventoryAndFillingTwoSlotsAtHomeAreTheShopAndHomeSteps()
        {
            Load("HomeScene");
            CompletedUpTo(Task.ShopItemInfo);
            // 3000 ends at 500 after the $500 reward, so the two farms cost 3000 together.
            CurrencyUtils.AddMoneyCount(3000);
            Load("ShopScene");
            Assert.Equal("\"Buy two farms. Reward: $500\"", TaskText());
            Click("Scene/Shelf/Bot2");
            Click("Scene/ShopConfirmDialog(Clone)/farm/buyButton");
            // One farm is not enough, so the task stays open after the first purchase.
            Assert.False(TaskUtils.IsTaskCompleted(Task.ShopBuyFarms));
            Click("Scene/Shelf/Bot4");
            Click("Scene/ShopConfirmDialog(Clone)/farm/buyButton");
            Assert.True(TaskUtils.IsTaskCompleted(Task.ShopBuyFarms));
            Assert.Null(TaskText());
            Assert.Equal(500, CurrencyUtils.GetMoneyCount());

            Load("HomeScene");
            Assert.Equal("\"Open your inventory.\"", TaskText());
            ClickTask();
            Assert.NotNull(Object.FindObjectOfType<InventoryDialog>());
            Assert.StartsWith("\"All your farms are kept here.", TaskText());
            ClickTask();
            Assert.True(TaskUtils.IsTaskCompleted(Task.HomeOpenInventory) && TaskUtils.IsTaskCompleted(Task.HomeInventoryInfo));
            Assert.Null(Object.FindObjectOfType<InventoryDialog>());
            Assert.Equal("\"Put two farms into slots. Reward: $500\"", TaskText());
            // This click passes the slots instruction; each loop pass then clicks the task to open
            // a slot's choice and selects the first listed inventory view.
            ClickTask();
            foreach (var slot in new[] { Task.HomeApplyFarmsSlot1, Task.HomeApplyFarmsSlot2 })
            {
                ClickTask();
                Click(Host.Show().Select(l => l.Split(' ')[0]).First(p => p.Contains("/SelectInventoryView(Clone)") && p.EndsWith("/selectButton")));
                Assert.True(TaskUtils.IsTaskCompleted(slot));
            }
            Assert.True(TaskUtils.IsTaskCompleted(Task.HomeApplyFarms));
            Assert.Equal(2, InventoryUtils.GetWorkingFarms().Count());
            // The 500 left after the shop plus the $500 reward for the slots gives 1000.
            Assert.Equal(1000, CurrencyUtils.GetMoneyCount());
            Assert.Null(TaskText());
            Load("Computer");
            Assert.StartsWith("\"This is your computer.", TaskText());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void TheBankDepositTaskPaysItsRewardOnceWhenTheDepositsReachTheTarget()
        {
            Load("HomeScene");
            CompletedUpTo(Task.PcCurrencyChanged);
            CurrencyUtils.AddMoneyCount(10000);
            Load("Computer");
            Assert.Equal("\"Open the bank.\"", TaskText());
            ClickTask();
            ClickTask();
            Assert.Equal("\"Put $1000 into your bank account. Reward: $500\"", TaskText());
            Deposit("600");
            // The remaining allowed deposit drops by the 600 already put in.
            Assert.Equal(TaskUtils.DepositTaskMaxValue - 600, TaskUtils.GetBankMaxDepositValue());
            Assert.False(TaskUtils.IsTaskCompleted(Task.PcBankDeposit));
            // After the partial deposit the task falls back to its open-the-bank step.
            Assert.Equal("\"Open the bank.\"", TaskText());
            ClickTask();
            ClickTask();
            Deposit("400");

            Assert.True(TaskUtils.IsTaskCompleted(Task.PcBankDeposit));
            Assert.DoesNotContain(Bank, Screen());
            Assert.Equal("\"Open the exchange.\"", TaskText());
            Assert.Equal(1000, CurrencyUtils.GetBankMoneyCount());
            // Traced: 10000 to start, minus 1000 deposited, minus 20 charged on it (2% of 1000),
            // plus the 500 reward.
            Assert.Equal(10000 - 1000 - 20 + 500, CurrencyUtils.GetMoneyCount());
            // The dialog is reopened after the task is done, to deposit once more.
            Click("Scene/bankWithdrawDialog");
            Deposit("100");
            // The extra 100 makes 1100 deposited with 22 charged, again 2%, and the reward is
            // still counted only once.
            Assert.Equal(10000 - 1100 - 22 + 500, CurrencyUtils.GetMoneyCount());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void TheLastTaskCompletesOnShowingAndStaysUntilDismissed()
        {
            Load("HomeScene");
            CompletedUpTo(Task.HomePackagesListInfo);
            Load("HomeScene");
            // The last task's text shows while the current task is already None.
            Assert.Equal("\"That's it! Now grow your mining empire.\"", TaskText());
            Assert.Equal(Task.None, TaskUtils.GetCurrentTask());
            ClickTask();
            Assert.Null(TaskText());
            Load("HomeScene");
            Assert.Null(TaskText());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void SkippingEndsTheTutorialWithoutRewardsAndUnlocksWhatItLocked()
        {
            Load("HomeScene");
            Assert.False(TaskUtils.SellFarmAllowed());
            Assert.True(TaskUtils.BankActionsLocked());
            // Skipping from the first task ends the whole tutorial in one click.
            ClickTask("skipButton");

            Assert.Equal(Task.None, TaskUtils.GetCurrentTask());
            Assert.Null(TaskText());
            Assert.True(TaskUtils.SellFarmAllowed());
            Assert.False(TaskUtils.BankActionsLocked());
            // No reward was paid, so money stays at the starting 0.
            Assert.Equal(0, CurrencyUtils.GetMoneyCount());
            Load("ShopScene");
            Assert.Null(TaskText());
            // After skipping, the shelf's Top1 item is present in the shop.
            Assert.NotNull(Host.Find("Scene/Shelf/Top1"));
            Load("Computer");
            Assert.Null(TaskText());
            CurrencyUtils.AddMoneyCount(5000);
            Click("Scene/bankWithdrawDialog");
            // A 2000 deposit out of 5000 goes through once the bank is no longer locked.
            Deposit("2000");
            Assert.Equal(2000, CurrencyUtils.GetBankMoneyCount());
            Assert.Empty(StandIn.Errors);
        }
    }
}
