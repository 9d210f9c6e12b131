/*
 * The scene table's content: the static-container object every scene holds, the scene object with
 * its location, dialog container, HUD, task controller and sprite containers, and each scene's own
 * controller with the values its scene file would give.
 */
using System;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Bookmaker;
using Branovia.BitcoinDealer.App.Computer;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Exchange;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Home;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Office;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Common;
using SimpleSQL;
using UnityEngine;
using UnityEngine.UI;

namespace BitcoinDealer.Example
{
    public static partial class SceneTable
    {
        static partial void BuildScene(string sceneName)
        {
            StaticContainerObject();
            switch (sceneName)
            {
                case "HomeScene":
                    HomeScene(SceneObject(Location.Home, true));
                    break;
                case "CityScene":
                    CityScene(SceneObject(Location.Map, true));
                    break;
                case "ShopScene":
                    ShopScene(SceneObject(Location.Shop, true));
                    break;
                case "StockExchangeScene":
                    StockExchangeScene(SceneObject(Location.StockExchange, true));
                    break;
                case "Computer":
                    ComputerScene(SceneObject(Location.Comp, false));
                    break;
                case "Office":
                    OfficeScene(SceneObject(Location.Office, true));
                    break;
                case "BetScene":
                    BetScene(SceneObject(Location.Bookmaker, true));
                    break;
                case "StorageScene":
                    StorageScene(SceneObject(Location.Storage, true));
                    break;
                case "StorageComputer":
                    StorageComputerScene(SceneObject(Location.StorageComp, false));
                    break;
            }
        }

        /// <summary>The persistent object; the copy in every scene after the first removes itself.</summary>
        private static void StaticContainerObject()
        {
            var go = new GameObject("StaticContainer");
            go.AddComponent<BitcoinStaticContainer>();
            go.AddComponent<SimpleSQLManager>();
            go.AddComponent<BitcoinDataHelper>();
            go.AddComponent<FarmTimeKeeper>();
            go.AddComponent<FarmsController>();
            go.AddComponent<GameOptions>();
            go.AddComponent<PremFeaturesState>();
            go.AddComponent<SoundPlayer>();
            go.AddComponent<MusicPlayer>();
            go.AddComponent<AdsHelper>();
            go.AddComponent<PremPurchaseHelper>();
        }

        private static Sprite[] Sprites(Type indexEnum)
        {
            var sprites = new Sprite[Enum.GetValues(indexEnum).Length];
            for (int i = 0; i < sprites.Length; i++)
                sprites[i] = new Sprite { name = Enum.GetName(indexEnum, i) ?? i.ToString() };
            return sprites;
        }

        private static GameObject SceneObject(Location location, bool hud)
        {
            var scene = new GameObject("Scene");
            Set(scene.AddComponent<BitcoinCommonScene>(), "_location", location);
            scene.AddComponent<BitcoinDialogContainer>();
            Set(scene.AddComponent<CurrencySpritesContainer>(), "_smallCurrencySprites", Sprites(typeof(Currency)));
            Set(scene.GetComponent<CurrencySpritesContainer>(), "_bigCurrencySprites", Sprites(typeof(Currency)));
            Set(scene.AddComponent<FarmSpritesContainer>(), "_botFarmSprites", Sprites(typeof(FarmType)));
            Set(scene.GetComponent<FarmSpritesContainer>(), "_topFarmSprites", Sprites(typeof(FarmType)));
            Set(scene.AddComponent<PremPurchaseSpritesContainer>(), "_sprites", Sprites(typeof(PremPurchase)));
            if (hud)
                Child(scene, "HUD").AddComponent<CommonInterface>();
            return scene;
        }

        private static void HomeScene(GameObject scene)
        {
            scene.AddComponent<HomeScene>();
        }

        private static void CityScene(GameObject scene)
        {
            scene.AddComponent<MapScene>();
        }

        private static void ShopScene(GameObject scene)
        {
            scene.AddComponent<ShopScene>();
        }

        private static void StockExchangeScene(GameObject scene)
        {
            scene.AddComponent<ExchangeLocation>();
            foreach (var currency in CurrencyItem.Cryptocurrencies)
                Set(Child(scene, currency.ToString()).AddComponent<ExchangeItem>(), "_currency", currency);
            Child(scene, "bankBalance").AddComponent<BankBalanceView>();
            // The dialogs and the feed's row are templates under an inactive holder, as prefabs are.
            var prefabs = Child(scene, "Prefabs");
            prefabs.SetActive(false);
            var updates = Child(scene, "rateUpdates");
            var list = Child(updates, "list").AddComponent<Branovia.BitcoinDealer.Library.View.ListView>();
            Set(list, "_itemPrefab", Child(prefabs, "rateUpdate").AddComponent<ExchangeRateUpdateView>().gameObject);
            Set(updates.AddComponent<ExchangeRateUpdatesList>(), "_listView", list);

            // A dialog's two count views share its number pad.
            GameObject Dialog(MonoBehaviour dialog, string first, string second)
            {
                var keyboard = Child(dialog.gameObject, "keyboard");
                var digits = new Button[10];
                for (int i = 0; i < digits.Length; i++)
                    digits[i] = Child(keyboard, i.ToString()).AddComponent<Button>();
                var pad = Set(keyboard.AddComponent<Branovia.BitcoinDealer.Library.Dialogs.Keyboard>(), "_numberButtons", digits);
                Set(dialog, "_keyboard", pad);
                foreach (var name in new[] { first, second })
                    Set(dialog, "_" + name, Set(Child(dialog.gameObject, name)
                        .AddComponent<Branovia.BitcoinDealer.Library.View.KeyboardChooseCountView>(), "_keyboard", pad));
                return dialog.gameObject;
            }
            var dialogs = scene.GetComponent<BitcoinDialogContainer>();
            Set(dialogs, "_exchangeCountDialog",
                Dialog(Child(prefabs, "ExchangeCountDialog").AddComponent<ExchangeCountDialog>(), "buyCountView", "sellCountView"));
            // The exchange's bank: deposit and withdraw at the bank's own commission, not the PC's.
            Set(dialogs, "_exchangeBankDialog",
                Dialog(Child(prefabs, "ExchangeBankDialog").AddComponent<PcBankDialog>(), "withdrawCountView", "depositCountView"));
        }

        private static void ComputerScene(GameObject scene)
        {
            var computer = scene.AddComponent<ComputerScene>();
            Set(computer, "_powerButtons", new[] { Child(scene, "powerButton").AddComponent<Button>() });
            Set(computer, "_balanceObjects", new RectTransform[0]);
        }

        private static void OfficeScene(GameObject scene)
        {
            scene.AddComponent<OfficeScene>();
        }

        private static void BetScene(GameObject scene)
        {
            scene.AddComponent<BookmakerScene>();
        }

        private static void StorageScene(GameObject scene)
        {
        }

        private static void StorageComputerScene(GameObject scene)
        {
            var computer = scene.AddComponent<StorageComputerScene>();
            Set(computer, "_powerButtons", new[] { Child(scene, "powerButton").AddComponent<Button>() });
            Set(computer, "_balanceObjects", new RectTransform[0]);
        }
    }
}
