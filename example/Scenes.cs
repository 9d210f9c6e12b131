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
        }

        private static void ComputerScene(GameObject scene)
        {
            var computer = scene.AddComponent<ComputerScene>();
            Set(computer, "_powerButtons", new[] { Child(scene, "powerButton").AddComponent<Button>() });
            Set(computer, "_balanceObjects", new RectTransform[0]);
            var prefabs = Child(scene, "Prefabs");
            prefabs.SetActive(false);
            var dialogs = scene.GetComponent<BitcoinDialogContainer>();
            Set(dialogs, "_statsDialogPrefab", TypedListDialog<Branovia.BitcoinDealer.App.Stats.StatsDialog>(prefabs, "_listView", typeof(Branovia.BitcoinDealer.App.Stats.StatsView)));
            Set(dialogs, "_pcPostOrdersDialog", TypedListDialog<PcPostOrdersListDialog>(prefabs, "_ordersList", typeof(PcPostOrderListView)));
            Set(dialogs, "_pcFleaMarketDialog", TypedListDialog<PcFleaMarketDialog>(prefabs, "_fleaMarketList",
                typeof(PcFleaMarketListView), typeof(PcFleaMarketNewItemListView)));
            Set(dialogs, "_selectInventoryDialogPrefab", TypedListDialog<Branovia.BitcoinDealer.App.Inventory.SelectInventoryDialog>(prefabs,
                "_listView", typeof(Branovia.BitcoinDealer.App.Inventory.SelectInventoryView)));
            PostDialogs(dialogs, prefabs);
            var bank = Child(prefabs, "PcBankDialog");
            var keyboard = NumberPad(bank);
            Set(bank.AddComponent<PcBankDialog>(), "_keyboard", keyboard);
            Set(bank.GetComponent<PcBankDialog>(), "_withdrawCountView", CountView(bank, "withdrawCountView", keyboard));
            Set(bank.GetComponent<PcBankDialog>(), "_depositCountView", CountView(bank, "depositCountView", keyboard));
            Set(dialogs, "_pcBankWithdrawDialog", bank);
            var exchangeCount = Child(prefabs, "PcExchangeCountDialog");
            Set(exchangeCount.AddComponent<PcExchangeCountDialog>(), "_countView", CountView(exchangeCount, "countView", NumberPad(exchangeCount)));
            Set(dialogs, "_pcExchangeCountDialog", exchangeCount);
        }

        /// <summary>A number pad with its ten digit buttons.</summary>
        private static Branovia.BitcoinDealer.Library.Dialogs.Keyboard NumberPad(GameObject parent)
        {
            var keyboard = Child(parent, "keyboard");
            var digits = new Button[10];
            for (int i = 0; i < digits.Length; i++)
                digits[i] = Child(keyboard, i.ToString()).AddComponent<Button>();
            return Set(keyboard.AddComponent<Branovia.BitcoinDealer.Library.Dialogs.Keyboard>(), "_numberButtons", digits);
        }

        /// <summary>A count view typed on the dialog's number pad.</summary>
        private static Branovia.BitcoinDealer.Library.View.KeyboardChooseCountView CountView(GameObject parent, string name,
            Branovia.BitcoinDealer.Library.Dialogs.Keyboard keyboard)
        {
            return Set(Child(parent, name).AddComponent<Branovia.BitcoinDealer.Library.View.KeyboardChooseCountView>(), "_keyboard", keyboard);
        }

        /// <summary>A dialog prefab (in the inactive holder) whose typed list has one item template per view type.</summary>
        private static GameObject TypedListDialog<T>(GameObject prefabs, string listField, params Type[] itemViews) where T : Component
        {
            var dialog = Child(prefabs, typeof(T).Name);
            var list = Child(dialog, "list").AddComponent<Branovia.DropJump.App.Products.OptimizedTypedListView>();
            Set(list, "_itemPrefabs", Array.ConvertAll(itemViews, view =>
            {
                var item = Child(prefabs, view.Name);
                item.AddComponent(view);
                return item;
            }));
            Set(dialog.AddComponent<T>(), listField, list);
            return dialog;
        }

        /// <summary>The post packages list: its row's box animation raises the two opening events.</summary>
        private static void PostDialogs(BitcoinDialogContainer dialogs, GameObject prefabs)
        {
            var item = Child(prefabs, "package");
            var box = Child(item, "box");
            var clip = new AnimationClip { length = 1f };
            clip.AddEvent(new AnimationEvent { functionName = "OnBoxOpenSpriteApplied", time = 0.5f });
            clip.AddEvent(new AnimationEvent { functionName = "OnBoxOpenAnimCompleted", time = 1f });
            var view = box.AddComponent<Branovia.BitcoinDealer.App.Post.PackageAnimView>();
            box.GetComponent<Animation>().clip = clip;
            Set(item.AddComponent<Branovia.BitcoinDealer.App.Post.PackageListView>(), "_packageView", view);
            var dialog = Child(prefabs, "packagesList");
            var list = Child(dialog, "list").AddComponent<Branovia.BitcoinDealer.Library.View.ListView>();
            Set(list, "_itemPrefab", item);
            Set(dialog.AddComponent<Branovia.BitcoinDealer.App.Post.PackagesListDialog>(), "_packagesList", list);
            Set(dialogs, "_postPackagesListDialog", dialog);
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
            var prefabs = Child(scene, "Prefabs");
            prefabs.SetActive(false);
            Set(scene.GetComponent<BitcoinDialogContainer>(), "_statsDialogPrefab",
                TypedListDialog<Branovia.BitcoinDealer.App.Stats.StatsDialog>(prefabs, "_listView", typeof(Branovia.BitcoinDealer.App.Stats.StatsView)));
        }
    }
}
