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
using Branovia.BitcoinDealer.App.Inventory;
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
            FarmRoom(scene, 1, 9, ElectricityUtils.CounterType.Home);
        }

        /// <summary>A farm room: its farm views (slots from the first; they wake before the views
        /// controller), the controller with a farm sample per FarmType, and the electricity counter.</summary>
        private static void FarmRoom(GameObject scene, int firstSlot, int count, ElectricityUtils.CounterType counterType)
        {
            var views = Child(scene, "FarmViews");
            for (int slot = firstSlot; slot < firstSlot + count; slot++)
                Set(Child(views, "farm" + slot).AddComponent<FarmView>(), "_baseSlot", slot);
            var controller = Child(scene, "FarmViewsController");
            var samples = Child(controller, "FarmSamples");
            samples.SetActive(false);
            var farmSamples = new GameObject[Enum.GetValues(typeof(FarmType)).Length];
            for (int i = 0; i < farmSamples.Length; i++)
            {
                farmSamples[i] = Child(samples, ((FarmType) i).ToString());
                farmSamples[i].AddComponent<Renderer>();
                farmSamples[i].AddComponent<Spine.Unity.SkeletonAnimation>();
            }
            Set(controller.AddComponent<FarmSamplesContainer>(), "_farmSamples", farmSamples);
            controller.AddComponent<FarmViewsController>();
            var counter = Child(scene, "electricityCounter");
            counter.AddComponent<Image>();
            Set(counter.AddComponent<ElectricityCounterView>(), "_counterType", counterType);

            // The inventory and the farm picker with the row templates of their lists.
            var prefabs = Child(scene, "InventoryPrefabs");
            prefabs.SetActive(false);
            var dialogs = scene.GetComponent<BitcoinDialogContainer>();
            Set(dialogs, "_inventoryDialogPrefab", ListDialog<InventoryDialog>(prefabs, typeof(InventoryView), typeof(DefaultPremPurchaseView)));
            Set(dialogs, "_selectInventoryDialogPrefab", ListDialog<SelectInventoryDialog>(prefabs, typeof(SelectInventoryView)));
        }

        /// <summary>A dialog prefab whose typed list view makes its rows from templates, one per view type.</summary>
        private static GameObject ListDialog<T>(GameObject prefabs, params Type[] rowTypes) where T : Component
        {
            var rows = new GameObject[rowTypes.Length];
            for (int i = 0; i < rows.Length; i++)
                (rows[i] = Child(prefabs, rowTypes[i].Name)).AddComponent(rowTypes[i]);
            var dialog = Child(prefabs, typeof(T).Name);
            var list = Set(Child(dialog, "list").AddComponent<Branovia.DropJump.App.Products.OptimizedTypedListView>(), "_itemPrefabs", rows);
            Set(dialog.AddComponent<T>(), "_listView", list);
            return dialog;
        }

        private static void CityScene(GameObject scene)
        {
            scene.AddComponent<MapScene>();
            foreach (var location in new[] { Location.Home, Location.Shop, Location.StockExchange, Location.Office, Location.Bookmaker, Location.Storage })
            {
                var button = Child(scene, location.ToString());
                Set(button.AddComponent<MapButton>(), "_location", location);
                button.AddComponent<Animator>();
                Set(button.AddComponent<StateMapButtonAnim>(), "_location", location);
            }
            var road = Child(scene, "Road");
            var cars = new Branovia.BitcoinDealer.Library.View.GameMovingObjectZ[4];
            for (int i = 0; i < cars.Length; i++)
            {
                var car = Child(road, "car" + i);
                car.AddComponent<SpriteRenderer>();
                cars[i] = car.AddComponent<Branovia.BitcoinDealer.Library.View.GameMovingObjectZ>();
            }
            Set(Child(scene, "Cars").AddComponent<CarsController>(), "_cars", cars);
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
            scene.AddComponent<Branovia.BitcoinDealer.App.Storage.StorageScene>();
            FarmRoom(scene, 10, FarmUtils.StorageEnterFarmsCount, ElectricityUtils.CounterType.Storage);
        }

        private static void StorageComputerScene(GameObject scene)
        {
            var computer = scene.AddComponent<StorageComputerScene>();
            Set(computer, "_powerButtons", new[] { Child(scene, "powerButton").AddComponent<Button>() });
            Set(computer, "_balanceObjects", new RectTransform[0]);
        }
    }
}
