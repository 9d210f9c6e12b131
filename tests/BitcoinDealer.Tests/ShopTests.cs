/*
 * Drives the ShopScene through clicks: the shelf of farm offers and how it refills with tasks,
 * earnings and time, buying shelf farms, premium purchases under the BillingService.Paid switch,
 * and the game menu's sound, locale, links and save and load. StartShop resets and loads the scene
 * afresh, so a test can call it a second time to see what persisted. Shelf reads every ShopSlot
 * into one string, and Age backdates a slot's saved times so that it is due to refill. FB.Logged
 * collects the analytics lines; the constructor clears it, and Dispose sets Paid back to false and
 * checks for logged errors.
 */
using System;
using System.IO;
using System.Linq;
using Ads;
using Billing;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.View;
using Facebook.Unity;
using UnityEngine;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The shop, the premium purchases, the game menu and their analytics events, played in the ShopScene the start builds.</summary>
    public class ShopTests : IDisposable
    {
        private const string Confirm = "Scene/ShopConfirmDialog(Clone)";
        private const string Menu = "Scene/menuDialog(Clone)";
        private const string Yes = "Scene/twoButtonsDialogPrefab(Clone)/positiveButton";
        /// <summary>
        /// The shelf a fresh save shows: the first four entries stay hidden until the currency task
        /// is done.
        /// </summary>
        private const string FirstShelf = "- - - - Type4 Type5 PremType1 Type2 PremType2 Type2 PremType3 Type3";

        public ShopTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-shop-" + Guid.NewGuid()));
            // Logged is static, so it is cleared for each test to see only its own events.
            FB.Logged.Clear();
        }

        public void Dispose()
        {
            // Paid is static, so it is set back for the next test to start unpaid.
            BillingService.Paid = false;
            Assert.Empty(StandIn.Errors);
            StandIn.Reset();
        }

        private static void StartShop()
        {
            StandIn.Reset();
            SceneTable.Install();
            StandIn.LoadSceneNow("ShopScene");
            StandIn.Step(0.1f);
        }

        private static string Screen() { return string.Join("\n", Host.Show()); }

        private static void Click(string path) { Assert.Empty(Host.Click(path)); }

        /// <summary>Clicks the buy button of the premium row with that name.</summary>
        private static void Buy(string name)
        {
            string line = Host.Show().First(l => l.EndsWith("/nameText \"" + name + "\""));
            // The buy button is a sibling of the row's nameText.
            Click(line.Substring(0, line.LastIndexOf("/nameText")) + "/buyButton");
        }

        /// <summary>The shelf slot by slot: the farm type offered, or - for a hidden view.</summary>
        private static string Shelf()
        {
            return string.Join(" ", Enum.GetValues<ShopSlot>().Select(slot =>
                Host.Find("Scene/Shelf/" + slot)?.GetComponent<ShopFarmView>().FarmShopItem.Farm.FarmType.ToString() ?? "-"));
        }

        /// <summary>Moves a slot's stored update and redeem times back, as an older save would hold them.</summary>
        private static void Age(ShopSlot slot, TimeSpan age)
        {
            var state = ShopUtils.GetSlotState(slot);
            // Both times move back so the slot reads as due for a refill.
            state.UpdateTime -= age.Ticks;
            state.RedeemTime -= age.Ticks;
            ShopUtils.SaveSlotState(state);
        }

        [Fact]
        public void ShelfFillsTopAfterTheCurrencyTaskHourlyAndBottomDailyWithLockedAndPremiumFarms()
        {
            StartShop();
            Assert.Equal(FirstShelf, Shelf());
            // Prices of locked top slots are not shown.
            Assert.DoesNotContain("Top5/priceText", Screen());

            TaskUtils.SetTaskCompleted(Task.PcChangeCurrency, true);
            // With the PcChangeCurrency task done and $6,000 farmed, Restart fills every top slot.
            FarmUtils.AddFarmedMoneyCount(Location.Home, 6000);
            UnityEngine.Object.FindObjectOfType<ShopScene>().Restart();
            Assert.Equal("Type1 Type1 Type1 Type1 Type5 Type6 PremType1 Type2 PremType2 Type2 PremType3 Type3", Shelf());

            foreach (var slot in new[] { ShopSlot.Bot2, ShopSlot.Bot4, ShopSlot.Bot6 })
                Age(slot, TimeSpan.FromHours(25));
            ShopUtils.OnFarmPurchased(ShopSlot.Top1);
            UnityEngine.Object.FindObjectOfType<ShopScene>().Restart();
            Assert.Equal("- Type1 Type1 Type1 Type5 Type6 PremType1 Type2 PremType2 Type3 PremType3 Type4", Shelf());

            // 61 minutes make Top1 due for its hourly refill; with a million farmed, entries five
            // and six land between Type5 and Type13.
            Age(ShopSlot.Top1, TimeSpan.FromMinutes(61));
            FarmUtils.AddFarmedMoneyCount(Location.Home, 1000000);
            UnityEngine.Object.FindObjectOfType<ShopScene>().Restart();
            var shelf = Shelf().Split(' ');
            Assert.Contains(shelf[0], new[] { "Type1", "Type2", "Type3", "Type4" });
            Assert.All(shelf.Skip(4).Take(2), type => Assert.InRange(Enum.Parse<FarmType>(type), FarmType.Type5, FarmType.Type13));
            Assert.Equal("Type2", shelf[7]);
        }

        [Fact]
        public void ShelfFarmsAreBoughtListedAndRefreshedForAVideo()
        {
            StartShop();
            CurrencyUtils.AddMoneyCount(2000);
            Click("Scene/Shelf/Bot2");
            Click(Confirm + "/farm/buyButton");
            // $2,000 − $1,500.
            Assert.Equal(500, CurrencyUtils.GetMoneyCount());
            Assert.Equal(FarmType.Type2, InventoryUtils.GetAllFarms().Single().FarmType);
            Assert.Equal("- - - - Type4 Type5 PremType1 - PremType2 Type2 PremType3 Type3", Shelf());
            Assert.Equal(new[] { "FB event fb_mobile_spent_credits 1500 {purchase_name=Type2}" }, FB.Logged);

            Click("Scene/Shelf/Bot4");
            Click(Confirm + "/farm/buyButton");
            // The $500 left cannot pay for the farm in Bot4.
            Assert.Contains("/text \"Not enough money\"", Screen());
            Assert.Single(InventoryUtils.GetAllFarms());

            Click("Scene/Shelf/Top5");
            Assert.Contains("\"This farm unlocks when your farms earn more than twice its price ($2700).\"", Screen());

            Click("Scene/shopListButton");
            // Premium rows show dollars and cents, farm rows whole dollars.
            Assert.Equal(new[] { "$1.99", "$3.49", "$1500", "$4.99", "$2000" },
                Host.Show().Where(l => l.StartsWith("Scene/ShopListDialog(Clone)/list/") && l.Contains("/priceText "))
                    .Select(l => l.Substring(l.IndexOf('"')).Trim('"')));

            Click("Scene/resetPurchaseTimeButton");
            // Confirming the reset brings back the first shelf.
            Click(Yes);
            Assert.Equal(FirstShelf, Shelf());
        }

        [Fact]
        public void PremiumPurchasesEndInTheErrorToastWhileTheStoreLeavesThemUnpaid()
        {
            StartShop();
            // With Paid false, each purchase ends in an error toast and nothing is granted.
            Click("Scene/Shelf/Bot1");
            Click(Confirm + "/premFarm/buyButton");
            Click("Scene/premShopButton");
            Buy("Wallet");
            Click("Scene/HUD/menuButton");
            Click(Menu + "/restorePurchasesButton");
            Click(Yes);

            string screen = Screen();
            foreach (var sku in new[] { "farm_1", "money_pack_2" })
                Assert.Contains("\"Error: The payment for " + sku + " was not completed\"", screen);
            Assert.Contains("\"Purchases restored\"", screen);
            Assert.Empty(InventoryUtils.GetAllFarms());
            Assert.Equal(0, CurrencyUtils.GetMoneyCount());
            Assert.All(Enum.GetValues<PremPurchase>(), p => Assert.False(BitcoinStaticContainer.PremFeaturesState.HasPurchase(p)));
            Assert.True(AdService.BannerVisible);
            // Only the initiated_checkout events are logged; stripping that prefix leaves the
            // price and the purchase name.
            Assert.Equal(new[] { "1.99 {purchase_name=Farm1}", "0.99 {purchase_name=MoneyPack2}" },
                FB.Logged.Select(l => l.Replace("FB event fb_mobile_initiated_checkout ", "")));
        }

        [Fact]
        public void PaidPurchasesAreGrantedShownAndLogged()
        {
            // Set before StartShop so the store pays from the first purchase.
            BillingService.Paid = true;
            StartShop();
            long duration = FarmTypeItem.Items[FarmType.Type1].GetDuration(Currency.Dash);

            Click("Scene/Shelf/Bot1");
            Click(Confirm + "/premFarm/buyButton");
            Assert.Equal(FarmType.PremType1, InventoryUtils.GetAllFarms().Single().FarmType);
            Assert.Contains("/titleText \"Gold Farm\"", Screen());
            Assert.Contains("FB purchase 1.99 USD {purchase_name=farm_1}", FB.Logged);

            Click("Scene/premShopButton");
            Buy("Wallet");
            // Wallet adds $10,000 and closes the dialog.
            Assert.Equal(10000, CurrencyUtils.GetMoneyCount());
            Assert.DoesNotContain("PremPurchasesDialog(Clone)", Screen());

            Click("Scene/HUD/menuButton");
            Click(Menu + "/vipButton");
            // VIP halves the mining duration, adds NoCommission and hides the banner.
            Assert.Equal(duration / 2, FarmTypeItem.Items[FarmType.Type1].GetDuration(Currency.Dash));
            Assert.True(BitcoinStaticContainer.PremFeaturesState.HasPurchase(PremPurchase.NoCommission));
            Assert.False(AdService.BannerVisible);
            Assert.DoesNotContain(Menu, Screen());
            Click("Scene/HUD/menuButton");
            Click(Menu + "/noAdButton");
            // After VIP, noAdButton reports the purchase as already made.
            Assert.Contains("\"Already purchased\"", Screen());
            Click(Menu + "/premShopButton");
            string vip = Host.Show().Single(l => l.EndsWith("/nameText \"VIP\""));
            // The VIP row no longer offers a buy button, and opening the premium shop closes the
            // menu.
            Assert.DoesNotContain(vip.Substring(0, vip.LastIndexOf("/nameText")) + "/buyButton", Screen());
            Assert.DoesNotContain(Menu, Screen());
        }

        [Fact]
        public void GameMenuSwitchesSoundAndLocaleKeepsThemOpensPagesAndSavesAndLoadsTheGame()
        {
            StartShop();
            var console = new StringWriter();
            var stdout = Console.Out;
            // Console output is swapped to catch the OpenURL prints; finally puts it back even if
            // a click fails.
            Console.SetOut(console);
            try
            {
                Click("Scene/HUD/menuButton");
                Assert.Equal("14_dialog_open", StaticContainer.SoundPlayer.GetComponent<AudioSource>().lastOneShot.name);
                foreach (var button in new[] { "rateButton", "vkButton", "fbButton" })
                    Click(Menu + "/" + button);
            }
            finally
            {
                Console.SetOut(stdout);
            }
            // The three link buttons each open a distinct https address.
            Assert.Equal(3, console.ToString().Split('\n').Where(l => l.StartsWith("OpenURL https://")).Distinct().Count());

            CurrencyUtils.AddMoneyCount(2000);
            // Saves with $2,000 and no farms, so the loading after the buy undoes it.
            Click(Menu + "/saveButton");
            Click("Scene/Shelf/Bot2");
            Click(Confirm + "/farm/buyButton");
            Click(Menu + "/loadButton");
            Assert.Equal(2000, CurrencyUtils.GetMoneyCount());
            Assert.Empty(InventoryUtils.GetAllFarms());
            Assert.Equal(FirstShelf, Shelf());
            Assert.Contains("\"Game saved\"", Screen());
            Assert.Contains("\"Game loaded\"", Screen());

            Click(Menu + "/soundButton");
            var sound = StaticContainer.SoundPlayer.GetComponent<AudioSource>().lastOneShot;
            Click("Scene/premShopButton");
            // With sound off, opening the premium shop plays no new one-shot.
            Assert.Same(sound, StaticContainer.SoundPlayer.GetComponent<AudioSource>().lastOneShot);
            // Two of the music sources that hold clips are muted.
            Assert.Equal(2, StaticContainer.MusicPlayer.GetComponentsInChildren<AudioSource>().Count(s => s.clip != null && s.mute));
            Click(Menu + "/localeButton");
            string screen = Screen();
            Assert.Contains(Menu + "/localeText \"ru\"", screen);
            // The ru locale puts the dollar sign after the amount.
            Assert.Contains("Scene/Shelf/Bot2/priceText \"1500 $\"", screen);

            Application.Quit();
            // After a quit, a fresh start still has sound off, the ru locale and the $2,000.
            StartShop();
            Click("Scene/HUD/menuButton");
            Assert.False(UnityEngine.Object.FindObjectOfType<SpriteSwapToggleButton>().IsChecked);
            Assert.Contains(Menu + "/localeText \"ru\"", Screen());
            Assert.Contains("Scene/HUD/moneyText \"2000 $\"", Screen());
        }
    }
}
