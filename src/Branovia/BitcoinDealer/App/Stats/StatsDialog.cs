/*
 * Lists the farms in home or storage slots through an OptimizedTypedListView, acting as its
 * adapter and as the callback for each StatsView row. Row actions pass state changes on to the
 * owner's ICallback and then redraw that row. It also tracks broken farms, those with no working
 * money left, to drive the info text and the repair-all button. That list is rebuilt on Setup,
 * after repairs, and on the farm-broken message while the dialog is enabled. Repairs ask for
 * confirmation first and check the player's money only when confirmed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using Branovia.DropJump.App.Products;
using UnityEngine;
using UnityEngine.UI;


namespace Branovia.BitcoinDealer.App.Stats
{
    public class StatsDialog : Branovia.BitcoinDealer.Library.Dialogs.Dialog, OptimizedTypedListView.IListAdapter,
        StatsView.ICallback
    {
        [SerializeField] private OptimizedTypedListView _listView;
        [SerializeField] private LocalizedText _brokenInfoText;
        [SerializeField] private Button _repairAllButton;
        [SerializeField] private LocalizedText _repairAllButtonText;
        private FarmSpritesContainer _farmSpritesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;

        /// <summary>
        /// Pairs of raw slot number and farm, kept sorted by slot; a list position here is a list
        /// view position.
        /// </summary>
        private List<Tuple<int, InventoryFarm>> _slotFarms = new List<Tuple<int, InventoryFarm>>();
        private ICallback _callback;
        private Type _type;

        /// <summary>
        /// Rebuilt by UpdateBrokenFarms; repair-all reads it.
        /// </summary>
        private List<InventoryFarm> _brokenFarms;

        private void Awake()
        {
            _farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
            _currencySpritesContainer = FindObjectOfType<CurrencySpritesContainer>();
        }

        /// <summary>
        /// Added on enable and removed on disable, so broken counts refresh only while the dialog
        /// is active.
        /// </summary>
        private void OnEnable()
        {
            Messenger.AddListener("MessengerKeys_farm_broken", OnFarmBroken);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessengerKeys_farm_broken", OnFarmBroken);
        }

        protected override void Start()
        {
            base.Start();
            _repairAllButton.onClick.AddListener(OnRepairAllClicked);
        }

        /// <summary>
        /// SetCallback must also be called before any row action, since the handlers call _callback
        /// unconditionally.
        /// </summary>
        public void Setup(Type type)
        {
            _type = type;

            var slotStates = BitcoinStaticContainer.BitcoinDataHelper.GetSlotStates();

            var allFarms = InventoryUtils.GetAllFarms().ToList();

            _slotFarms = new List<Tuple<int, InventoryFarm>>();

            foreach (var slotState in slotStates)
            {
                // Slots 1 to HomeFarmsCount are home slots and higher ones storage; states without
                // a positive FarmId and Slot are skipped.
                if (slotState.FarmId > 0 && slotState.Slot > 0 &&
                    ((type == Type.Home && slotState.Slot <= FarmUtils.HomeFarmsCount) || (type == Type.Storage && slotState.Slot > FarmUtils.HomeFarmsCount)))
                {
                    // First throws if a slot state names a farm id absent from the inventory.
                    _slotFarms.Add(new Tuple<int, InventoryFarm>(slotState.Slot,
                        allFarms.First(farm => farm.Id == slotState.FarmId)));
                }
            }

            _slotFarms.Sort((t1, t2) => t1.Item1 - t2.Item1);

            _listView.SetAdapter(this);

            UpdateBrokenFarms();
        }

        public void SetCallback(ICallback callback)
        {
            _callback = callback;
        }

        public int GetItemsCount()
        {
            return _slotFarms.Count;
        }

        public int GetViewTypeNumber(int position)
        {
            return 0;
        }

        public void SetupView(int position, int type, GameObject itemObject)
        {
            var statsView = itemObject.GetComponent<StatsView>();
            statsView.SetupSprites(_farmSpritesContainer, _currencySpritesContainer);
            var item = _slotFarms[position];
            var slot = item.Item1;
            // Storage slots are renumbered from 1: if HomeFarmsCount were 6, slot 8 would show as
            // 2.
            statsView.SetupData(slot <= FarmUtils.HomeFarmsCount ? slot : slot - FarmUtils.HomeFarmsCount, item.Item2, this);
        }

        public void OnOnClicked(StatsView statsView, InventoryFarm farm)
        {
            _callback.SetFarmOn(farm, true);
            _listView.OnItemChanged(_slotFarms.FindIndex(t => t.Item2 == farm));
        }

        public void OnOffClicked(StatsView statsView, InventoryFarm farm)
        {
            _callback.SetFarmOn(farm, false);
            _listView.OnItemChanged(_slotFarms.FindIndex(t => t.Item2 == farm));
        }

        public void OnCurrencyClicked(StatsView statsView, InventoryFarm farm, Currency currency)
        {
            // Reselecting the current currency does nothing, so the task controller is not
            // notified.
            if (farm.GetCurrency() != currency)
            {
                _callback.SetFarmCurrency(farm, currency);
                _listView.OnItemChanged(_slotFarms.FindIndex(t => t.Item2 == farm));
                FindObjectOfType<TaskController>().OnCurrencyChanged(currency);
            }
        }

        public void OnRepairClicked(StatsView statsView, InventoryFarm farm)
        {
            // The price in the message is taken when the dialog opens; the confirm lambda
            // recomputes it and checks money at confirmation.
            FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog(
                "stats_dialog_repair_confirm_title", new object[0],
                "stats_dialog_repair_confirm_message", new object[] {InventoryUtils.GetRepairPrice(farm)},
                () =>
                {
                    var repairPrice = InventoryUtils.GetRepairPrice(farm);
                    if (CurrencyUtils.GetMoneyCount() >= repairPrice)
                    {
                        CurrencyUtils.AddMoneyCount(-repairPrice);
                        RepairFarm(farm);
                        StaticContainer.SoundPlayer.PlaySound("21_repair_sound");
                        Messenger.Broadcast("MessengerKeys_farm_repaired");
                        Messenger.Broadcast("MessengerKeys_money_count_changed");
                        Debug.Log("[StatsDialog] OnRepairClicked : repaired");
                        UpdateBrokenFarms();
                    }
                    else
                    {
                        FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
                    }
                });
        }

        public void OnRepairAllClicked()
        {
            if (_brokenFarms.Count() > 0)
            {
                var brokenFarms = _brokenFarms;
                // The list and the total are captured now, so confirming charges this sum and
                // repairs these farms even if _brokenFarms is rebuilt meanwhile.
                long price = brokenFarms.Sum(InventoryUtils.GetRepairPrice);
                FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog(
                    "stats_dialog_repair_all_confirm_title", new object[0],
                    "stats_dialog_repair_all_confirm_message", new object[] {price},
                    () =>
                    {
                        if (CurrencyUtils.GetMoneyCount() >= price)
                        {
                            CurrencyUtils.AddMoneyCount(-price);

                            foreach (var farm in brokenFarms)
                            {
                                RepairFarm(farm);
                            }

                            StaticContainer.SoundPlayer.PlaySound("21_repair_sound");
                            Messenger.Broadcast("MessengerKeys_farm_repaired");
                            Messenger.Broadcast("MessengerKeys_money_count_changed");
                            Debug.Log("[StatsDialog] OnRepairAllClicked : repaired");
                            UpdateBrokenFarms();
                        }
                        else
                        {
                            FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
                        }
                    });
            }
        }

        /// <summary>
        /// Callers charge the money; this resets working money to the repair value, saves, turns
        /// the farm on and redraws its row.
        /// </summary>
        private void RepairFarm(InventoryFarm farm)
        {
            var repairWorkingMoney = InventoryUtils.GetFarmRepairWorkingMoney(farm);
            farm.SetWorkingMoneyLeft(repairWorkingMoney);
            BitcoinStaticContainer.BitcoinDataHelper.Save(farm);
            _callback.SetFarmOn(farm, true);

            _listView.OnItemChanged(_slotFarms.FindIndex(t => t.Item2 == farm));
        }

        private void UpdateBrokenFarms()
        {
            // A farm counts as broken when its working money left is zero or below.
            _brokenFarms = _slotFarms.Select(t => t.Item2).Where(farm => farm.GetWorkingMoneyLeft() <= 0).ToList();

            // Text arguments are the total farm count, then the broken count.
            _brokenInfoText.SetText("stats_dialog_broken_info", new object[]
            {
                _slotFarms.Count,
                _brokenFarms.Count,
            });

            if (_brokenFarms.Count > 0)
            {
                long repairPrice = _brokenFarms.Sum(farm => InventoryUtils.GetRepairPrice(farm));

                _repairAllButtonText.SetText("stats_dialog_repair_all", new object[] {repairPrice});

                _repairAllButton.gameObject.SetActive(true);
            }
            else
            {
                _repairAllButton.gameObject.SetActive(false);
            }
        }

        private void OnFarmBroken()
        {
            UpdateBrokenFarms();
        }

        /// <summary>
        /// Implemented by the dialog's owner to apply on/off and currency changes.
        /// </summary>
        public interface ICallback
        {
            void SetFarmOn(InventoryFarm farm, bool on);
            void SetFarmCurrency(InventoryFarm farm, Currency currency);
        }

        public enum Type
        {
            Home,
            Storage
        }
    }
}
