/*
 * Shows the player's farms in a scrolling list with premium offers mixed in, and lets the player
 * apply, remove or sell a farm. Setup reads slot states and farms, filters and orders them for the
 * current location, inserts offers and registers itself as the list view's adapter. The list view
 * then calls GetItemsCount, GetViewTypeNumber and SetupView to build rows. Row buttons call back
 * through InventoryView.ICallback, and slot changes and sales are passed on to the ICallback given
 * to Setup.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.DropJump.App.Products;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Inventory
{
    public class InventoryDialog : Dialog, OptimizedTypedListView.IListAdapter, InventoryView.ICallback
    {
        /// <summary>
        /// Receives the slot changes and sales the dialog requests.
        /// </summary>
        public interface ICallback
        {
            void SetFarmToSlot(int slot, InventoryFarm farm);
            void OnSellFarm(InventoryFarm farm);
        }

        /// <summary>
        /// Raised when an offer row's buy button is pressed; Setup may leave it null, and then the
        /// press does nothing.
        /// </summary>
        public delegate void PremBuyClickedHandler(InventoryDialog dialog, PremPurchaseItem premPurchaseItem);

        [SerializeField] private GameObject _listParent;
        [SerializeField] private OptimizedTypedListView _listView;
        [SerializeField] private Button _emptyListButton;

        /// <summary>
        /// Rows in display order, mixing InventoryFarm and PremPurchaseItem objects.
        /// </summary>
        private List<object> _items = new List<object>();
        /// <summary>
        /// Snapshot of slot states taken in Setup.
        /// </summary>
        private List<FarmSlotState> _slotStates = new List<FarmSlotState>();

        private FarmSpritesContainer _farmSpritesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;
        private PremPurchaseSpritesContainer _premPurchaseSpritesContainer;

        private ICallback _callback;
        private PremBuyClickedHandler _onPremBuyClicked;

        private void Awake()
        {
            _farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
            _currencySpritesContainer = FindObjectOfType<CurrencySpritesContainer>();
            _premPurchaseSpritesContainer = FindObjectOfType<PremPurchaseSpritesContainer>();
        }

        protected override void Start()
        {
            base.Start();
            _emptyListButton.onClick.AddListener(() => { FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Shop); });
        }

        public void Setup(ICallback callback, PremBuyClickedHandler onPremBuyClicked = null)
        {
            _callback = callback;
            _onPremBuyClicked = onPremBuyClicked;
            _slotStates.Clear();
            _slotStates.AddRange(BitcoinStaticContainer.BitcoinDataHelper.GetSlotStates());
            _items.Clear();

            Location location = FindObjectOfType<BitcoinCommonScene>().Location;
            List<int> activeFarmIds = new List<int>();
            // A farm in a slot is kept only if that slot belongs to the current location: up to
            // HomeFarmsCount at Home, above it at Storage, and at no other location. Kept placed
            // farms are marked active, and farms in no slot are always kept.
            List<InventoryFarm> inventoryFarms = InventoryUtils.GetInventoryFarms().Where(farm =>
            {
                foreach (FarmSlotState state in _slotStates)
                {
                    if (state.GetFarmId() == farm.Id)
                    {
                        if ((location == Location.Home && state.Slot <= FarmUtils.HomeFarmsCount) || (location == Location.Storage && state.Slot > FarmUtils.HomeFarmsCount))
                        {
                            activeFarmIds.Add(farm.Id);
                            return true;
                        }

                        return false;
                    }
                }
                return true;
            }).ToList();

            // Farms not placed here come first and active ones last; within each group, higher
            // FarmType values come first.
            inventoryFarms.Sort((farm1, farm2) =>
            {
                if (activeFarmIds.Contains(farm1.Id) && !activeFarmIds.Contains(farm2.Id))
                {
                    return 1;
                }

                if (!activeFarmIds.Contains(farm1.Id) && activeFarmIds.Contains(farm2.Id))
                {
                    return -1;
                }

                return (int) farm2.FarmType - (int) farm1.FarmType;
            });

            _items.AddRange(inventoryFarms);

            // prem purchases
            if (_items.Count >= 3)
            {
                // Offers go in at positions 3, 7 and 12, each check counting earlier inserts.
                // Example: 10 farms give 11 rows, then 12, then the third offer lands at the end
                // for 13. With 2 farms no offer is added, so the empty state still shows.
                _items.Insert(3, PremPurchaseItem.Items[PremPurchase.Farm3]);
            }

            if (_items.Count >= 7)
            {
                _items.Insert(7, PremPurchaseItem.Items[PremPurchase.Farm2]);
            }

            if (_items.Count >= 12)
            {
                _items.Insert(12, PremPurchaseItem.Items[PremPurchase.Farm1]);
            }

            _listView.SetAdapter(this);

            UpdateEmptyState();
        }

        /// <summary>
        /// With no rows, the list is hidden and the button that opens the shop is shown instead.
        /// </summary>
        private void UpdateEmptyState()
        {
            if (GetItemsCount() == 0)
            {
                _listParent.SetActive(false);
                _emptyListButton.gameObject.SetActive(true);
            }
            else
            {
                _listParent.SetActive(true);
                _emptyListButton.gameObject.SetActive(false);
            }
        }

        public int GetItemsCount()
        {
            return _items.Count;
        }

        /// <summary>
        /// 0 marks a farm row and 1 an offer row; SetupView branches on the same numbers.
        /// </summary>
        public int GetViewTypeNumber(int position)
        {
            return _items[position] is InventoryFarm ? 0 : 1;
        }

        public void SetupView(int position, int type, GameObject itemObject)
        {
            object item = _items[position];
            if (type == 0)
            {
                InventoryFarm inventoryFarm = (InventoryFarm) _items[position];

                InventoryView view = itemObject.GetComponent<InventoryView>();
                view.SetupSprites(_farmSpritesContainer, _currencySpritesContainer);

                // A farm counts as applied if any slot, at any location, holds it.
                bool isApplied = _slotStates.Any(state => state.FarmId == inventoryFarm.Id);
                view.SetupData(inventoryFarm, isApplied, this);
            }
            else
            {
                DefaultPremPurchaseView view = itemObject.GetComponent<DefaultPremPurchaseView>();
                view.SetupSprites(_premPurchaseSpritesContainer, _currencySpritesContainer);

                view.SetupData((PremPurchaseItem)item, (v, ppi) => OnPremBuyClicked(ppi));
            }
        }

        public void OnApplyClicked(InventoryView view, InventoryFarm farm)
        {
            // The farm is handed to FarmViewsController as waiting to be applied, then the dialog
            // closes.
            FindObjectOfType<FarmViewsController>().SetWaitingForApply(farm);
            Hide();
        }

        public void OnRemoveClicked(InventoryView view, InventoryFarm farm)
        {
            // First throws if no slot holds the farm; the callback gets that slot with null to
            // empty it, then the list rebinds its rows.
            int slot = _slotStates.First(ss => ss.FarmId == farm.Id).Slot;
            _callback.SetFarmToSlot(slot, null);
            _listView.OnItemsChanged();
            StaticContainer.SoundPlayer.PlaySound("10_farm_change");
        }

        public void OnSellClicked(InventoryView view, InventoryFarm farm)
        {
            // On confirmation the price is recomputed and credited and the callback is told before
            // the farm is deleted. The row index is read before Remove, because IndexOf would
            // return -1 afterward.
            if (TaskUtils.SellFarmAllowed())
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog(
                    "inventory_dialog_sell_dialog_title",
                    new object[0],
                    "inventory_dialog_sell_dialog_message",
                    new object[] { InventoryUtils.GetSellPrice(farm) },
                    () =>
                    {
                        CurrencyUtils.AddMoneyCount(InventoryUtils.GetSellPrice(farm));
                        StaticContainer.SoundPlayer.PlaySound("19_money_get");
                        Messenger.Broadcast("MessengerKeys_money_count_changed");
                        _callback.OnSellFarm(farm);
                        InventoryUtils.DeleteFarm(farm);

                        int index = _items.IndexOf(farm);
                        _items.Remove(farm);
                        _listView.OnItemRemoved(index);
                        UpdateEmptyState();

                        StaticContainer.SoundPlayer.PlaySound("10_farm_change");
                    },
                    null);
            }
            else
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowOneButtonDialog("inventory_dialog_sell_blocked_dialog_title", "inventory_dialog_sell_blocked_dialog_message");
            }
        }

        private void OnPremBuyClicked(PremPurchaseItem premPurchaseItem)
        {
            _onPremBuyClicked?.Invoke(this, premPurchaseItem);
        }
    }
}
