/*
 * Tracks the mining state of every home and storage farm slot and advances it against the
 * FarmTimeKeeper clock. Slots are loaded from saved slot states at Start and on Restart. Update
 * then advances a few slots each frame in round-robin order. Placing, switching or retargeting a
 * farm goes through FarmUtils and the electricity helper before the slot is refreshed.
 * FarmingSlotData reports back through IFarmViewUpdater, which this controller implements. These
 * reports reach a FarmViewsController only while one was found in the loaded scene; otherwise they
 * are dropped.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Stats;
using Branovia.BitcoinDealer.App.Storage;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Branovia.BitcoinDealer.App.Farming
{
    public class FarmsController : MonoBehaviour, StatsDialog.ICallback, FarmsController.FarmingSlotData.IFarmViewUpdater,
        InventoryDialog.ICallback
    {
        private FarmViewsController _viewsController;
        /// <summary>
        /// Keyed by slot number from 1 to the slot count, without gaps; the round-robin in Update
        /// relies on this.
        /// </summary>
        private readonly Dictionary<int, FarmingSlotData> _slotDatas = new Dictionary<int, FarmingSlotData>();
        /// <summary>
        /// The slot advanced most recently; it is 0 before the first pass.
        /// </summary>
        private int _slotUpdateIndex;
        private int _slotUpdatesPerCycle;

        private FarmElectricityHelper _electricityHelper;

        private void OnEnable()
        {
            // A redundant container returns before the electricity helper is created and before
            // the scene handlers are subscribed.
            if (GetComponent<StaticContainer>().Redundant)
            {
                return;
            }
            
            _electricityHelper = new FarmElectricityHelper();

            SceneManager.sceneLoaded += OnSceneLoaded;
            SceneManager.sceneUnloaded += OnSceneUnloaded;
        }

        private void Start()
        {
            LoadData();
            // This refresh only takes effect if OnSceneLoaded has already found a views
            // controller; otherwise the next scene load does it.
            UpdateFarmViews();
        }

        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
            SceneManager.sceneUnloaded -= OnSceneUnloaded;
        }

        private void OnSceneUnloaded(Scene scene)
        {
            _viewsController = null;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // This lookup returns null in scenes without farm views, which turns every view call
            // below into a no-op.
            _viewsController = FindObjectOfType<FarmViewsController>();
            UpdateFarmViews();
        }

        public void Restart()
        {
            // The slots and the electricity state are cleared first, so reloading does not
            // register farms a second time.
            Clear();

            LoadData();
            UpdateFarmViews();
        }

        private void Clear()
        {
            _slotDatas.Clear();

            _slotUpdateIndex = 0;
            _slotUpdatesPerCycle = 0;
            
            _electricityHelper.Clear();
        }

        private void LoadData()
        {
            // There are 19 fixed slots plus one per storage farm; for example, 6 storage farms
            // give slots 1 to 25.
            var farmSlotsCount = 19 + StorageUtils.GetStorageFarmsCount();
            for (var slot = 1; slot < farmSlotsCount + 1; slot++)
            {
                var slotState = BitcoinStaticContainer.BitcoinDataHelper.GetSlotState(slot);
                var inventoryFarm = InventoryUtils.GetFarm(slotState.GetFarmId());
                var slotData = new FarmingSlotData(this, slotState, inventoryFarm);
                _slotDatas[slot] = slotData;

                if (inventoryFarm != null)
                {
                    // Only occupied slots are registered with the electricity helper.
                    _electricityHelper.OnFarmLoaded(slot, slotData.FarmTypeItem, inventoryFarm.IsConsumeElectricity());
                }
            }

            _electricityHelper.OnLoadingCompleted();

            // Integer division: 25 slots give 0, which is clamped to 1 per frame; 95 slots give 3;
            // 200 slots give 6, which is clamped to 5.
            _slotUpdatesPerCycle = MathA.Clamp(_slotDatas.Count / 30, 1, 5);
        }

        public void UpdateFarmViews()
        {
            if (_viewsController == null)
            {
                return;
            }
            
            // The clock is read once, so every slot is evaluated against the same moment.
            var nowGameTime = BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer();

            foreach (var slotData in _slotDatas.Values)
            {
                // The view is set first, so the progress that follows lands on the current farm's
                // view.
                _viewsController.SetFarm(slotData.Slot, slotData.InventoryFarm, slotData.Currency);
                slotData.UpdateProgress(nowGameTime, _electricityHelper);
            }
        }

        public InventoryFarm GetFarm(int slot)
        {
            // A slot outside the loaded range throws KeyNotFoundException.
            return _slotDatas[slot].InventoryFarm;
        }

        private void Update()
        {
            var nowGameTime = BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer();
            if (_slotDatas.Count > 0)
            {
                for (var i = 0; i < _slotUpdatesPerCycle; i++)
                {
                    // Cycles the index through 1 to Count. With 25 slots, 25 % 25 + 1 wraps back
                    // to 1, and the initial 0 also leads to 1.
                    _slotUpdateIndex = _slotUpdateIndex % _slotDatas.Count + 1;

                    if (_slotUpdateIndex > 0)
                    {
                        _slotDatas[_slotUpdateIndex].UpdateProgress(nowGameTime, _electricityHelper);
                    }
                }
            }

            // The electricity helper ticks every frame, even when there are no slots.
            _electricityHelper.OnUpdate();
        }


        public void SetFarmToSlot(int slot, InventoryFarm farm)
        {
            var slotData = _slotDatas[slot];

            if (slotData.FarmTypeItem != null)
            {
                // The old farm is removed while FarmTypeItem still describes it; after
                // SetInventoryFarm it would describe the new farm.
                _electricityHelper.OnFarmRemoved(slotData.Slot, slotData.FarmTypeItem, slotData.InventoryFarm.IsConsumeElectricity());
            }
            
            // The old farm is looked up from the saved FarmId while the arguments are evaluated,
            // before SetSlotFarm runs.
            FarmUtils.SetSlotFarm(slotData.SlotState, farm, InventoryUtils.GetFarm(slotData.SlotState.FarmId));
           
            slotData.SetInventoryFarm(farm);
            // Passing a null farm clears the currency as well, which leaves the slot empty.
            slotData.SetCurrency(farm != null ? CurrencyItem.Items[farm.Currency] : null);

            if (slotData.FarmTypeItem != null)
            {
                _electricityHelper.OnFarmAdded(slotData.Slot, slotData.FarmTypeItem, slotData.InventoryFarm.IsConsumeElectricity());
            }
            
            // The progress refresh runs even without views. For an empty slot it resets the bar
            // and marks the view as not working.
            slotData.UpdateProgress(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer(), _electricityHelper);

            if (farm != null)
            {
                // The task controller is told about every farm placed, whether or not a scene view
                // exists.
                FindObjectOfType<TaskController>().OnFarmApplied(farm.FarmType);
            }

            if (_viewsController == null)
            {
                return;
            }

            _viewsController.SetFarm(slotData.Slot, farm, slotData.Currency);
            
            if (farm != null)
            {
                SetFarmViewWorking(slot, farm.IsWorking());
            }
        }
        
        public void OnSellFarm(InventoryFarm farm)
        {
            // The farm is matched by reference; a farm that sits in no slot is ignored.
            var slotData = _slotDatas.Values.FirstOrDefault(data => data.InventoryFarm == farm);
            if (slotData != null)
            {
                SetFarmToSlot(slotData.Slot, null);
            }
        }

        public void SetFarmOn(InventoryFarm farm, bool on)
        {
            // A request to switch on is ignored when no working money is left. The First lookups
            // below throw if the farm is not in any slot.
            if (on && farm.GetWorkingMoneyLeft() > 0)
            {
                FarmUtils.StartMine(farm, BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer());

                var slotData = _slotDatas.Values.First(data => data.InventoryFarm == farm);
                slotData.UpdateProgress(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer(), _electricityHelper);
                
                _electricityHelper.OnFarmSwitchedOn(slotData.Slot, slotData.FarmTypeItem);
                
                SetFarmViewWorking(slotData.Slot, true);
            }
            else if (!on)
            {
                // UpdateProgress can reach this branch itself through IFarmViewUpdater.SetFarmOn
                // when a farm's money runs out.
                FarmUtils.StopMine(farm);

                var slotData = _slotDatas.Values.First(data => data.InventoryFarm == farm);
                slotData.UpdateProgress(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer(), _electricityHelper);
                
                _electricityHelper.OnFarmSwitchedOff(slotData.Slot, slotData.FarmTypeItem);

                SetFarmViewWorking(slotData.Slot, false);
            }
        }

        public void SetFarmCurrency(InventoryFarm farm, Currency currency)
        {
            FarmUtils.SetFarmCurrency(farm, currency);

            var slotData = _slotDatas.Values.First(data => data.InventoryFarm == farm);
            // The currency is replaced before UpdateProgress, because Duration depends on the
            // currency.
            slotData.SetCurrency(CurrencyItem.Items[currency]);
            slotData.UpdateProgress(BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer(), _electricityHelper);

            if (_viewsController == null)
            {
                return;
            }

            _viewsController.SetFarm(slotData.Slot, farm, slotData.Currency);
        }

        /// <summary>
        /// The IFarmViewUpdater members below forward to the views controller and do nothing while
        /// none is present.
        /// </summary>
        public void SetSlotProgress(int slot, float progress, float coinFillingSpeed)
        {
            if (_viewsController == null)
            {
                return;
            }

            _viewsController.SetSlotProgress(slot, progress, coinFillingSpeed);
        }

        public void SetFarmViewWorking(int slot, bool working)
        {
            if (_viewsController == null)
            {
                return;
            }

            _viewsController.SetFarmWorking(slot, working);
        }

        public void ShowFlyingCoin(int slot, Currency currency)
        {
            if (_viewsController == null)
            {
                return;
            }

            _viewsController.ShowFlyingCoin(slot, currency);
        }

        /// <summary>
        /// Holds the state of one slot and turns elapsed game time into mined currency. A full
        /// cycle lasts Duration × FarmingCount ticks and pays FarmingCount units, capped by the
        /// currency that the remaining working money can still buy.
        /// </summary>
        private class FarmingSlotData
        {
            private const long FarmingCount = 10;

            private readonly IFarmViewUpdater _viewUpdater;

            private readonly FarmSlotState _slotState;

            private CurrencyItem _currencyItem;
            private InventoryFarm _inventoryFarm;
            private FarmTypeItem _farmTypeItem;


            public FarmingSlotData(IFarmViewUpdater viewUpdater, FarmSlotState slotState, InventoryFarm inventoryFarm)
            {
                _viewUpdater = viewUpdater;
                _slotState = slotState;
                _inventoryFarm = inventoryFarm;

                if (_inventoryFarm != null)
                {
                    _farmTypeItem = FarmTypeItem.Items[inventoryFarm.FarmType];
                    _currencyItem = CurrencyItem.Items[inventoryFarm.Currency];
                }
                else
                {
                    _farmTypeItem = null;
                    _currencyItem = null;
                }

                // A farm saved without a currency mines the first currency listed for its type.
                // Only the slot data changes; the farm itself is not modified.
                if (_inventoryFarm != null && _inventoryFarm.Currency == Currency.None)
                {
                    SetCurrency(CurrencyItem.Items[_farmTypeItem.CurrencyData.First().Currency]);
                }
            }

            /// <summary>
            /// The currency is left untouched here; callers set it separately, as SetFarmToSlot
            /// does.
            /// </summary>
            public void SetInventoryFarm(InventoryFarm inventoryFarm)
            {
                _inventoryFarm = inventoryFarm;
                if (_inventoryFarm != null)
                {
                    _farmTypeItem = FarmTypeItem.Items[inventoryFarm.FarmType];
                }
                else
                {
                    _farmTypeItem = null;
                }
            }

            public void SetCurrency(CurrencyItem currencyItem)
            {
                _currencyItem = currencyItem;
            }

            public void UpdateProgress(long nowGameTime, FarmElectricityHelper electricityHelper)
            {
                if (_currencyItem != null && _inventoryFarm != null && _inventoryFarm.GetWorkingMoneyLeft() > 0)
                {
                    var startTime = _inventoryFarm.GetStartTime();
                    // A start time of 0 or less means mining has not started. In that case the bar
                    // is emptied, but the working indicator is left as it is.
                    if (startTime > 0)
                    {
                        var nowInWork = nowGameTime - startTime;
                        // For example, with Duration = 2e7 ticks a cycle is 2e8 ticks (20 game
                        // seconds), and nowInWork = 5.3e8 gives progress 2.65, which is clamped to
                        // 1.
                        var progress = Mathf.Clamp01(nowInWork / (float) (Duration * FarmingCount));

                        if (progress < 1f)
                        {
                            _viewUpdater.SetSlotProgress(Slot, progress, CoinFillingSpeed / 10);
                        }
                        else
                        {
                            var currentRealRate = BitcoinStaticContainer.GameOptions.GetCurrentRealRate(_currencyItem.Type);

                            var workingCurrencyLeft =
                                CurrencyUtils.GetCurrencyForMoney(_currencyItem.Type, currentRealRate, _inventoryFarm.GetWorkingMoneyLeft());
                            // Continuing the example, 5.3e8 / 2e8 = 2 whole cycles, giving 20
                            // units unless the cap binds. The +1 pays one final cycle even when
                            // less than a full cycle's currency is left.
                            var currencyCount = System.Math.Min(nowInWork / (Duration * FarmingCount),
                                                   workingCurrencyLeft / FarmingCount + 1) * FarmingCount;

                            CurrencyUtils.AddCurrencyCount(_currencyItem, currencyCount);

                            var earnedMoney = CurrencyUtils.GetMoneyForCurrency(_currencyItem.Type, currentRealRate, currencyCount);

                            _inventoryFarm.MoneyEarned += earnedMoney;
                            var newWorkingMoneyLeft = _inventoryFarm.AddWorkingMoneyLeft(-earnedMoney);

                            if (newWorkingMoneyLeft > 0)
                            {
                                // The unfinished part of a cycle is carried over. A rest of 1.3e8
                                // moves the start time forward so the next cycle begins 1.3e8
                                // ticks in. AddTimeInWork receives the 4e8 ticks that were paid
                                // out.
                                var rest = nowInWork % (Duration * FarmingCount);
                                var newStartTime = (nowGameTime - rest);

                                _inventoryFarm.AddTimeInWork(newStartTime - _inventoryFarm.GetStartTime());
                                _inventoryFarm.SetStartTime(newStartTime);
                            }
                            else
                            {
                                // When the money is used up, the farm is switched off through the
                                // controller. The electricity helper is compensated for time
                                // worked beyond the paid cycles: 5.3e8 − 20 × 2e7 = 1.3e8 ticks in
                                // the example.
                                _viewUpdater.SetSlotProgress(Slot, 0, 0);
                                _viewUpdater.SetFarmOn(_inventoryFarm, false);
                                Messenger.Broadcast("MessengerKeys_farm_broken");
                                
                                electricityHelper.CompensateBrokenUsage(Slot, _farmTypeItem, nowInWork - currencyCount * Duration);
                            }

                            // The farm is saved after each payout, whichever branch was taken.
                            InventoryUtils.SaveFarm(_inventoryFarm);

                            FarmUtils.AddFarmedMoneyCount(FarmUtils.IsHome(Slot) ? Location.Home : Location.Storage, earnedMoney);
                            FarmUtils.AddFarmedCount(FarmUtils.IsHome(Slot) ? Location.Home : Location.Storage, _currencyItem.Type,
                                currencyCount);

                            Messenger.Broadcast("MessengerKeys_currency_count_changed");
                            Messenger.Broadcast("MessengerKeys_farmed_currency_count_changed");
                            
                            // After clamping, progress is exactly 1 here, so the bar restarts at
                            // 0. A single flying coin is shown per payout, however many cycles
                            // were paid.
                            _viewUpdater.SetSlotProgress(Slot, progress % 1f, CoinFillingSpeed / 10);
                            _viewUpdater.ShowFlyingCoin(Slot, _inventoryFarm.Currency);
                        }
                    }
                    else
                    {
                        _viewUpdater.SetSlotProgress(Slot, 0, 0);
                    }
                }
                else
                {
                    // When there is no farm, no currency or no working money, the bar is emptied
                    // and the farm view is marked as not working.
                    _viewUpdater.SetSlotProgress(Slot, 0, 0);
                    _viewUpdater.SetFarmViewWorking(Slot, false);
                }
            }

            public int Slot => _slotState.Slot;
            public FarmSlotState SlotState => _slotState;

            public CurrencyItem CurrencyItem => _currencyItem;
            public Currency Currency => _currencyItem?.Type ?? Currency.None;

            public InventoryFarm InventoryFarm => _inventoryFarm;
            public FarmTypeItem FarmTypeItem => _farmTypeItem;
            /// <summary>
            /// Measured in game-timer ticks for the current currency. It throws when the slot has
            /// no farm type or currency, so it is read only after those are checked.
            /// </summary>
            public long Duration => _farmTypeItem.GetDuration(CurrencyItem.Type);

            /// <summary>
            /// 1e7 ticks make one second, so this is Durations per second. Divided by 10 at the
            /// call sites, it gives the bar's fill per second; for example, Duration 2e7 gives 0.05
            /// per second.
            /// </summary>
            public float CoinFillingSpeed => (float) (1e7 / Duration);


            /// <summary>
            /// Implemented by FarmsController, so that slot data can update views and switch farms
            /// off without holding a views controller.
            /// </summary>
            public interface IFarmViewUpdater
            {
                void SetSlotProgress(int slot, float progress, float coinFillingSpeed);
                void SetFarmViewWorking(int slot, bool working);
                void SetFarmOn(InventoryFarm farm, bool working);
                void ShowFlyingCoin(int slot, Currency currency);
            }
        }
    }
}
