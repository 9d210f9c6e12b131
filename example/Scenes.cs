/*
 * The scene table's content: the static-container object every scene holds, the scene object with
 * its location, dialog container, HUD, task controller and sprite containers, and each scene's own
 * controller with the values its scene file would give.
 */
using System;
using System.Collections.Generic;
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
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.App.View;
using Branovia.BitcoinDealer.App.View.Sounds;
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
            // The HUD's inventory button only in the farm rooms, where its Apply can place a farm (FarmRoom gives it).
            if (hud)
                Set(Child(scene, "HUD").AddComponent<CommonInterface>(), "_inventoryButton", null);
            // The task views, one per TaskViewType (text ones carry a TextTaskView), are templates under an inactive holder.
            var taskViewPrefabs = new GameObject[Enum.GetValues(typeof(TaskViewType)).Length];
            var prefabs = Child(scene, "TaskViewPrefabs");
            prefabs.SetActive(false);
            for (int i = 1; i < taskViewPrefabs.Length; i++)
            {
                taskViewPrefabs[i] = Child(prefabs, ((TaskViewType) i).ToString());
                var view = (TaskViewType) i == TaskViewType.ClenClickTask
                    ? taskViewPrefabs[i].AddComponent<TaskView>() : taskViewPrefabs[i].AddComponent<TextTaskView>();
                Set(view, "_characterSprites", Sprites(typeof(Location)));
            }
            Set(scene.AddComponent<TaskController>(), "_taskViewPrefabs", taskViewPrefabs);
            Child(scene, "TaskParent").AddComponent<TaskParent>();
            MenuDialogs(scene);
            if (hud)
            {
                var postPrefabs = Child(scene, "PostPrefabs");
                postPrefabs.SetActive(false);
                PostDialogs(scene.GetComponent<BitcoinDialogContainer>(), postPrefabs);
            }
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
            var hud = scene.GetComponentInChildren<CommonInterface>();
            Set(hud, "_inventoryButton", Child(hud.gameObject, "inventoryButton").AddComponent<Button>());
            InventoryDialogs(scene);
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
            // Per coin: the balance and what this room's farms have mined.
            foreach (var currency in CurrencyItem.Cryptocurrencies)
            {
                var coin = Child(scene, currency.ToString());
                CoinBalance(coin, "balance", currency);
                var farmed = Child(coin, "farmed");
                farmed.AddComponent<Text>();
                farmed.AddComponent<Branovia.BitcoinDealer.Library.View.LocalizedText>();
                Set(farmed.AddComponent<FarmedCurrencyCountView>(), "_currency", currency);
            }
        }

        /// <summary>The inventory and the farm picker with the row templates of their lists (the HUD's
        /// inventory button opens the inventory in the farm rooms).</summary>
        private static void InventoryDialogs(GameObject scene)
        {
            var prefabs = Child(scene, "InventoryPrefabs");
            prefabs.SetActive(false);
            var dialogs = scene.GetComponent<BitcoinDialogContainer>();
            Set(dialogs, "_inventoryDialogPrefab", TypedListDialog<InventoryDialog>(prefabs, "_listView", typeof(InventoryView), typeof(DefaultPremPurchaseView)));
            Set(dialogs, "_selectInventoryDialogPrefab", TypedListDialog<SelectInventoryDialog>(prefabs, "_listView", typeof(SelectInventoryView)));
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

        /// <summary>The shop: one shelf farm view per ShopSlot (top row drawn from the top), and the list and
        /// confirm dialogs (the confirm card holds both a normal and a premium farm view).</summary>
        private static void ShopScene(GameObject scene)
        {
            var shelf = Child(scene, "Shelf");
            var shop = Set(scene.AddComponent<ShopScene>(), "_farmViews", Array.ConvertAll((ShopSlot[]) Enum.GetValues(typeof(ShopSlot)), slot =>
            {
                var view = Set(Child(shelf, slot.ToString()).AddComponent<ShopFarmView>(), "_shopSlot", slot);
                return Set(view, "_side", slot < ShopSlot.Bot1 ? FarmViewSide.Top : FarmViewSide.Bot);
            }));
            foreach (var button in new[] { "shopListButton", "premShopButton", "resetPurchaseTimeButton" })
                Set(shop, "_" + button, Child(scene, button).AddComponent<ButtonSound>().GetComponent<Button>());
            var prefabs = Child(scene, "ShopPrefabs");
            prefabs.SetActive(false);
            var dialogs = scene.GetComponent<BitcoinDialogContainer>();
            var list = TypedListDialog<ShopListDialog>(prefabs, "_listView", typeof(ShopItemView), typeof(PackPremPurchaseView), typeof(DefaultPremPurchaseView));
            list.AddComponent<DialogSounds>();
            Set(dialogs, "_shopListDialog", list);
            var confirm = Child(prefabs, "ShopConfirmDialog");
            confirm.AddComponent<ShopConfirmDialog>();
            confirm.AddComponent<DialogSounds>();
            Child(confirm, "farm").AddComponent<ShopItemView>();
            Child(confirm, "premFarm").AddComponent<DefaultPremPurchaseView>();
            Set(dialogs, "_shopConfirmDialogPrefab", confirm);
        }

        /// <summary>The game menu and the premium shop with its list rows (default and pack), which every scene's menu
        /// or premium offer opens; both play the dialog sounds.</summary>
        private static void MenuDialogs(GameObject scene)
        {
            var prefabs = Child(scene, "MenuPrefabs");
            prefabs.SetActive(false);
            var menu = Child(prefabs, "menuDialog");
            menu.AddComponent<GameMenuDialog>();
            var premShop = TypedListDialog<PremPurchasesDialog>(prefabs, "_listView", typeof(DefaultPremPurchaseView), typeof(PackPremPurchaseView));
            menu.AddComponent<DialogSounds>();
            premShop.AddComponent<DialogSounds>();
            Set(scene.GetComponent<BitcoinDialogContainer>(), "_menuDialog", menu);
            Set(scene.GetComponent<BitcoinDialogContainer>(), "_premShopDialogDialog", premShop);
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
                var pad = NumberPad(dialog.gameObject);
                Set(dialog, "_keyboard", pad);
                foreach (var name in new[] { first, second })
                    Set(dialog, "_" + name, CountView(dialog.gameObject, name, pad));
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
            PcScreen(scene.AddComponent<ComputerScene>(), "statsButton", "exchangeButton", "purseButton", "postOrdersButton",
                "fleaMarketButton", "bankWithdrawDialog", "gameDinosaurButton", "gameDotButton", "gameTicTacToeButton");
            var prefabs = Child(scene, "Prefabs");
            prefabs.SetActive(false);
            var dialogs = scene.GetComponent<BitcoinDialogContainer>();
            Set(dialogs, "_statsDialogPrefab", PcDialog(TypedListDialog<Branovia.BitcoinDealer.App.Stats.StatsDialog>(prefabs, "_listView", typeof(Branovia.BitcoinDealer.App.Stats.StatsView))));
            Set(dialogs, "_pcExchangeDialog", PcDialog(Child(prefabs, "pcExchangeDialog").AddComponent<PcExchangeDialog>().gameObject));
            Set(dialogs, "_pcPurseDialog", PcDialog(Child(prefabs, "pcPurseDialog").AddComponent<PcPurseDialog>().gameObject));
            Set(dialogs, "_pcPostOrdersDialog", PcDialog(TypedListDialog<PcPostOrdersListDialog>(prefabs, "_ordersList", typeof(PcPostOrderListView))));
            Set(dialogs, "_pcFleaMarketDialog", PcDialog(TypedListDialog<PcFleaMarketDialog>(prefabs, "_fleaMarketList",
                typeof(PcFleaMarketListView), typeof(PcFleaMarketNewItemListView))));
            Set(dialogs, "_selectInventoryDialogPrefab", TypedListDialog<Branovia.BitcoinDealer.App.Inventory.SelectInventoryDialog>(prefabs,
                "_listView", typeof(Branovia.BitcoinDealer.App.Inventory.SelectInventoryView)));
            PostDialogs(dialogs, prefabs);
            var bank = Child(prefabs, "PcBankDialog");
            var keyboard = NumberPad(bank);
            Set(bank.AddComponent<PcBankDialog>(), "_keyboard", keyboard);
            Set(bank.GetComponent<PcBankDialog>(), "_withdrawCountView", CountView(bank, "withdrawCountView", keyboard));
            Set(bank.GetComponent<PcBankDialog>(), "_depositCountView", CountView(bank, "depositCountView", keyboard));
            Set(dialogs, "_pcBankWithdrawDialog", PcDialog(bank));
            var exchangeCount = Child(prefabs, "PcExchangeCountDialog");
            Set(exchangeCount.AddComponent<PcExchangeCountDialog>(), "_countView", CountView(exchangeCount, "countView", NumberPad(exchangeCount)));
            Set(dialogs, "_pcExchangeCountDialog", exchangeCount);
            MiniGamePrefabs(scene);
        }

        /// <summary>The PC screen: the bounds its dialogs are dragged within, the computer's buttons (the given ones and
        /// the power button) with the PC click, and the balances it keeps above the dialogs: the bank's money the PC
        /// trades from and each coin's.</summary>
        private static void PcScreen(MonoBehaviour computer, params string[] buttons)
        {
            var scene = computer.gameObject;
            ((RectTransform) Child(scene, "screen").AddComponent<PcDialogMoveRestricition>().transform).sizeDelta =
                new Vector2(ViewUtils.MaxWidth, ViewUtils.MaxHeight);
            Button PcButton(string name) => Child(scene, name).AddComponent<PcButtonSound>().GetComponent<Button>();
            Set(computer, "_powerButtons", new[] { PcButton("powerButton") });
            foreach (var button in buttons)
                Set(computer, "_" + button, PcButton(button));
            var balances = new List<RectTransform> { (RectTransform) Child(scene, "bankBalance").AddComponent<BankBalanceView>().transform };
            foreach (var currency in CurrencyItem.Cryptocurrencies)
                balances.Add(CoinBalance(scene, currency.ToString(), currency));
            Set(computer, "_balanceObjects", balances.ToArray());
        }

        /// <summary>A coin's balance text.</summary>
        private static RectTransform CoinBalance(GameObject parent, string name, Currency currency)
        {
            var balance = Child(parent, name);
            balance.AddComponent<Text>();
            Set(balance.AddComponent<CurrenycBalanceView>(), "_currency", currency);
            return (RectTransform) balance.transform;
        }

        /// <summary>A PC dialog: the PC open and close sounds, and dragged as a whole within the screen's bounds.</summary>
        private static GameObject PcDialog(GameObject dialog)
        {
            dialog.AddComponent<PcDialogSounds>();
            var content = (RectTransform) dialog.transform;
            content.sizeDelta = new Vector2(10, 8);
            Set(dialog.AddComponent<PcDialogMove>(), "_dialogContentParent", content);
            return dialog;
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
            var prefabs = Child(scene, "Prefabs");
            prefabs.SetActive(false);
            var dialogs = scene.GetComponent<BitcoinDialogContainer>();
            Set(dialogs, "_officeOrdersDialog", TypedListDialog<OfficeOrdersListDialog>(prefabs, "_listView",
                typeof(OfficeOrderListView), typeof(OfficePackageListView)));
            Set(dialogs, "_officeInventoryDialog", TypedListDialog<OfficeInventoryDialog>(prefabs, "_packagesList", typeof(OfficeInventoryView)));
            var requests = Child(prefabs, "OfficeRequestListDialog");
            var list = Child(requests, "list").AddComponent<Branovia.BitcoinDealer.Library.View.ListView>();
            Set(list, "_itemPrefab", Child(prefabs, "OfficeRequestListView").AddComponent<OfficeRequestListView>().gameObject);
            Set(dialogs, "_officeRequestsDialog", Set(requests.AddComponent<OfficeRequestListDialog>(), "_requestsList", list).gameObject);
        }

        private static void BetScene(GameObject scene)
        {
            scene.AddComponent<BookmakerScene>();
            // The dialogs and the list rows are templates under an inactive holder, as prefabs are.
            var prefabs = Child(scene, "Prefabs");
            prefabs.SetActive(false);
            Branovia.BitcoinDealer.Library.View.ListView List<TItem>(GameObject parent) where TItem : Component
            {
                var list = Child(parent, "list").AddComponent<Branovia.BitcoinDealer.Library.View.ListView>();
                return Set(list, "_itemPrefab", Child(prefabs, typeof(TItem).Name).AddComponent<TItem>().gameObject);
            }
            // Each count view has a number pad of its own.
            Branovia.BitcoinDealer.Library.View.KeyboardChooseCountView PadView(GameObject parent, string name)
            {
                var view = CountView(parent, name, null);
                return Set(view, "_keyboard", NumberPad(view.gameObject));
            }

            var betDialog = Child(prefabs, "BetDialog").AddComponent<BetDialog>();
            Set(betDialog, "_betValueView", PadView(betDialog.gameObject, "betValueView"));
            Set(betDialog, "_forecastView", PadView(betDialog.gameObject, "forecastView"));
            var betListDialog = Child(prefabs, "BetListDialog").AddComponent<BetListDialog>();
            Set(betListDialog, "_betsList", List<BetListView>(betListDialog.gameObject));
            Set(scene.GetComponent<BitcoinDialogContainer>(), "_betDialog", betDialog.gameObject);
            Set(scene.GetComponent<BitcoinDialogContainer>(), "_betListDialog", betListDialog.gameObject);

            foreach (var currency in CurrencyItem.Cryptocurrencies)
            {
                var coin = Child(scene, currency.ToString());
                coin.AddComponent<Text>();
                Set(coin.AddComponent<BookmakerCurrentRateView>(), "_currency", currency);
                var updates = Set(Child(coin, "updates").AddComponent<BookmakerRateUpdatesList>(), "_currency", currency);
                Set(updates, "_listView", List<BookmakerRateUpdateView>(updates.gameObject));
            }
        }

        private static void StorageScene(GameObject scene)
        {
            scene.AddComponent<Branovia.BitcoinDealer.App.Storage.StorageScene>();
            FarmRoom(scene, 10, FarmUtils.StorageEnterFarmsCount, ElectricityUtils.CounterType.Storage);
        }

        private static void StorageComputerScene(GameObject scene)
        {
            PcScreen(scene.AddComponent<StorageComputerScene>(), "statsButton", "gameDinosaurButton", "gameDotButton", "gameTicTacToeButton");
            var prefabs = Child(scene, "Prefabs");
            prefabs.SetActive(false);
            Set(scene.GetComponent<BitcoinDialogContainer>(), "_statsDialogPrefab",
                PcDialog(TypedListDialog<Branovia.BitcoinDealer.App.Stats.StatsDialog>(prefabs, "_listView", typeof(Branovia.BitcoinDealer.App.Stats.StatsView))));
            MiniGamePrefabs(scene);
        }
    }
}
