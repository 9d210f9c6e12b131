/*
 * Drives the shop screen: it fills a fixed set of farm slot views with offers, opens the confirm,
 * list, premium and reset dialogs, and carries out purchases. Slot contents come from ShopUtils.
 * Both Restart and the reset flow ask ShopUtils to update the slots before SetupFarms rebuilds
 * _farmShopItems and each view. An in-game purchase deducts money, adds the farm to the inventory,
 * empties the slot and notifies ShopUtils, tasks and analytics. A premium purchase is handed to
 * the purchase helper and completes in its callback.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.PotatoBaron.Game;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Shop
{
    public class ShopScene : MonoBehaviour
    {
        [SerializeField] private ShopFarmView[] _farmViews;
        [SerializeField] private Button _shopListButton;
        [SerializeField] private Button _premShopButton;
        [SerializeField] private Button _resetPurchaseTimeButton;

        private FarmSpritesContainer _spritesContainer;
        /// <summary>
        /// Holds the offers currently shown in slots. SetupFarms rebuilds it, and each in-game
        /// purchase removes one entry.
        /// </summary>
        private List<FarmShopItem> _farmShopItems = new List<FarmShopItem>();
        
        private void Start()
        {
            _spritesContainer = FindObjectOfType<FarmSpritesContainer>();
            _premShopButton.onClick.AddListener(ShowPremShopDialog);
            _shopListButton.onClick.AddListener(ShowShopListDialog);
            _resetPurchaseTimeButton.onClick.AddListener(ShowResetRedeemTimeDialog);
            
            foreach (var farmView in _farmViews)
            {
                // Subscribed once here; later SetupFarms calls change only each view's item, not
                // its handler.
                farmView.OnClick += OnFarmViewClick;
            }

            Restart();
        }

        public void Restart()
        {
            // Passes false here, whereas the ad-rewarded reset passes true. The slots are updated
            // before SetupFarms reads them.
            ShopUtils.UpdateSlots(ShopUtils.GetUnlockedFarmTypes(), ShopUtils.GetLockedFarmTypes(), false);
            SetupFarms();
        }
        
        private void SetupFarms()
        {
            _farmShopItems.Clear();
            var lockedFarmTypes = ShopUtils.GetLockedFarmTypes();
            foreach (var farmView in _farmViews)
            {
                // Slots that map to FarmType.None get a null item, which hides their view.
                var farmType = ShopUtils.GetFarmType(farmView.ShopSlot, lockedFarmTypes);
                if (farmType != FarmType.None)
                {
                    InventoryFarm farm = ShopUtils.CreateNewFarm(farmType);
                    // Each offer is a freshly created farm priced from FarmTypeItem; it enters the
                    // inventory only when bought.
                    farm.SetNormalDuration(true);
                    var farmShopItem = new FarmShopItem(farm, FarmTypeItem.Items[farm.FarmType].Price.Value);
                    farmView.SetupFarm(_spritesContainer, farmShopItem);
                    _farmShopItems.Add(farmShopItem);
                }
                else
                {
                    farmView.SetupFarm(_spritesContainer, null);
                }
            }
        }

        private void ShowPremShopDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPremPurchaseDialog();
        }
        
        private void ShowShopListDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowShopListDialog(
                new List<object>(_farmShopItems.Where(item => InventoryUtils.IsFarmUnlocked(item.Farm.FarmType))), 
                delegate(ShopListDialog dialog, FarmShopItem item)
                {
                    // The slot is found by reference to the item, because list rows carry no view.
                    OnBuyClicked(GetFarmView(item), dialog, item);
                }, (dialog, item) =>
                {
                    OnPremBuyClicked(dialog, item);
                });
        }

        private void ShowResetRedeemTimeDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog(
                "shop_reset_redeem_time_dialog_title", 
                "shop_reset_redeem_time_dialog_message", () =>
                {
                    // The slot refresh runs only in the callback passed to PlayVideo, after the
                    // confirm button is pressed.
                    FindObjectOfType<AdsHelper>().PlayVideo(delegate
                    {
                        ShopUtils.UpdateSlots(ShopUtils.GetUnlockedFarmTypes(), ShopUtils.GetLockedFarmTypes(), true);
                        SetupFarms();
                    });
                }, null);
        }
        
        private void OnFarmViewClick(ShopFarmView view, FarmShopItem farmShopItem)
        {
            // Unlocked farms open the confirm dialog; locked ones show a message quoting the farm
            // type's price.
            if (InventoryUtils.IsFarmUnlocked(farmShopItem.Farm.FarmType) && farmShopItem.Farm != null)
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowShopConfirmDialog(farmShopItem, 
                    ((dialog, fsi) =>
                    {
                        OnBuyClicked(view, dialog, fsi);
                    }), (dialog, ppi) =>
                    {
                        OnPremBuyClicked(dialog, ppi);
                    });
                StaticContainer.SoundPlayer.PlaySound("07_click");
            }
            else if (farmShopItem.Farm != null)
            {
                FindObjectOfType<DialogsContainer>().ShowOneButtonDialog("shop_locked_dialog_title", new object[0],
                    "shop_locked_dialog_message", new object[] {FarmTypeItem.Items[farmShopItem.Farm.FarmType].Price.Value}, null);
            }
        }
        
        private void OnBuyClicked(ShopFarmView farmView, Dialog dialog, FarmShopItem farmShopItem)
        {
            if (farmShopItem == null)
            {
                return;
            }
            
            // For example, with 500 money and a price of 300 the purchase goes through and 200
            // remains; with 250 the toast is shown and nothing changes.
            if (CurrencyUtils.GetMoneyCount() >= farmShopItem.Price)
            {
                CurrencyUtils.AddMoneyCount(-farmShopItem.Price);
                InventoryUtils.AddFarm(farmShopItem.Farm);
                StaticContainer.SoundPlayer.PlaySound("18_money_spend");
                BitcoinDealer.Library.Messenger.Broadcast("MessengerKeys_money_count_changed");

                // Emptying the view and removing the item keep the slot views and _farmShopItems
                // in step before ShopUtils is told which slot was used.
                farmView.SetupFarm(_spritesContainer, null);
                _farmShopItems.Remove(farmShopItem);
                ShopUtils.OnFarmPurchased(farmView.ShopSlot);
                dialog.Hide();
                Debug.Log("[ShopScene] OnBuyClicked : purchased");

                FindObjectOfType<TaskController>().OnFarmPurchased(farmShopItem.Farm.FarmType);

                AnalyticsUtils.SendInGamePurchase(farmShopItem.Farm);
            }
            else
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
            }
        }

        private void OnPremBuyClicked(Dialog dialog, PremPurchaseItem premPurchaseItem)
        {
            AnalyticsUtils.SendPremPurchaseOpened(premPurchaseItem);
            // The dialog is hidden only when the callback reports a null or empty error; any other
            // error string is shown in a toast and the dialog stays open.
            StaticContainer.PremPurchaseHelper.MakePurchase(premPurchaseItem.Sku, error =>
            {
                if (string.IsNullOrEmpty(error))
                {
                    dialog.Hide();
                    FindObjectOfType<BitcoinDialogContainer>().ShowPremPurchaseCompletedDialog(premPurchaseItem);
                    AnalyticsUtils.SendPremPurchase(premPurchaseItem);
                }
                else
                {
                    FindObjectOfType<BitcoinDialogContainer>().ShowToast("error_format_string",
                        error); 
                }
            });
        }

        private ShopFarmView GetFarmView(FarmShopItem farmShopItem)
        {
            // Linear scan by reference; returns null when no slot holds the item.
            foreach (var farmView in _farmViews)
            {
                if (farmView.FarmShopItem == farmShopItem)
                {
                    return farmView;
                }
            }

            return null;
        }
    }
}
