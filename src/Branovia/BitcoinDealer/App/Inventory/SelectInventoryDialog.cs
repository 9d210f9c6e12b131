/*
 * Dialog listing farms to pick from, with the already selected ones marked; the choice goes to its
 * ICallback and the dialog then closes. Setup orders the given list so farms slotted at the
 * current Home or Storage location come first, then binds the dialog as list adapter. Each row is
 * a SelectInventoryView whose clicks come back here. An empty list is hidden and replaced by a
 * button leading to the shop.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.DropJump.App.Products;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Inventory
{
    public class SelectInventoryDialog: Dialog, OptimizedTypedListView.IListAdapter, SelectInventoryView.ICallback
    {
        public interface ICallback
        {
            void OnSelectClicked(SelectInventoryDialog dialog, InventoryFarm farm);
            void OnDeselectClicked(SelectInventoryDialog dialog, InventoryFarm farm);
        }

        [SerializeField] private GameObject _listParent;
        [SerializeField] private OptimizedTypedListView _listView;
        [SerializeField] private Button _emptyListButton;

        private FarmSpritesContainer _farmSpritesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;

        private ICallback _callback;

        /// <summary>
        /// After Setup these hold the caller's own List instances, so the in-place sort is visible
        /// to the caller too.
        /// </summary>
        private List<InventoryFarm> _inventoryFarms = new List<InventoryFarm>();
        private List<InventoryFarm> _selectedFarms = new List<InventoryFarm>();

        /// <summary>
        /// The sprite containers are found in the scene once and handed to every row in SetupView.
        /// </summary>
        private void Awake()
        {
            _farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
            _currencySpritesContainer = FindObjectOfType<CurrencySpritesContainer>();
        }

        protected override void Start()
        {
            base.Start();

            _emptyListButton.onClick.AddListener(() =>
            {
                FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Shop);
            });
        }

        public void Setup(List<InventoryFarm> inventoryFarms, List<InventoryFarm> selectedFarms, ICallback callback)
        {
            // Filled as a side effect of the Where lambda below. The ToList forces that lambda
            // over every farm before the sort reads these ids.
            List<int> activeFarmIds = new List<int>();
            Location location = FindObjectOfType<BitcoinCommonScene>().Location;
            var slotStates = BitcoinStaticContainer.BitcoinDataHelper.GetSlotStates();

            var sortedFarms = InventoryUtils.GetInventoryFarms()
                .Where(farm =>
                {
                    foreach (FarmSlotState state in slotStates)
                    {
                        if (state.GetFarmId() == farm.Id)
                        {
                            // Home counts slots up to and including HomeFarmsCount, and Storage
                            // counts the slots above it. If HomeFarmsCount were 4, slot 4 is
                            // active at Home and slot 5 at Storage.
                            if ((location == Location.Home && state.Slot <= FarmUtils.HomeFarmsCount) || (location == Location.Storage && state.Slot > FarmUtils.HomeFarmsCount))
                            {
                                activeFarmIds.Add(farm.Id);
                                return true;
                            }
                            return false;
                        }
                    }
                    // A farm in no slot passes but is not marked active.
                    return true;
                })
                .ToList();
            // Active farms go first, then higher FarmType values before lower. List.Sort is
            // unstable, so ties have no fixed order.
            inventoryFarms.Sort((farm1, farm2) =>
            {
                if (activeFarmIds.Contains(farm1.Id) && !activeFarmIds.Contains(farm2.Id))
                {
                    return -1;
                }

                if (!activeFarmIds.Contains(farm1.Id) && activeFarmIds.Contains(farm2.Id))
                {
                    return 1;
                }

                return farm2.FarmType - farm1.FarmType;
            });

            _inventoryFarms = inventoryFarms;
            _selectedFarms = selectedFarms;
            // Both lists are stored before SetAdapter, since the list view reads them through
            // GetItemsCount and SetupView.
            _listView.SetAdapter(this);
            UpdateEmptyState();

            // Rows get this dialog as their callback, so _callback is needed only once a row is
            // clicked.
            _callback = callback;
        }

        public int GetItemsCount()
        {
            return _inventoryFarms.Count;
        }

        public int GetViewTypeNumber(int position)
        {
            // Every row uses the same layout type.
            return 0;
        }

        public void SetupView(int position, int type, GameObject itemObject)
        {
            SelectInventoryView view = itemObject.GetComponent<SelectInventoryView>();
            view.SetupSprites(_farmSpritesContainer, _currencySpritesContainer);
            // Selection uses List.Contains, which compares with the farm's Equals.
            view.SetupData(_inventoryFarms[position], _selectedFarms.Contains(_inventoryFarms[position]), this);
            // Rechecks emptiness as rows are built, in case the list changed.
            UpdateEmptyState();
        }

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

        /// <summary>
        /// Forwards the choice and then closes, so one click ends the dialog.
        /// </summary>
        public void OnSelectClicked(SelectInventoryView view, InventoryFarm farm)
        {
            _callback.OnSelectClicked(this, farm);
            Hide();
        }

        public void OnDeselectClicked(SelectInventoryView view, InventoryFarm farm)
        {
            _callback.OnDeselectClicked(this, farm);
            Hide();
        }
    }
}
