    /*
     * Maps the FarmView objects found in the scene to their slot numbers and routes per-slot
     * commands (progress, working state, currency, farm setup, flying coins) to them. Awake finds
     * every view, wires its button to OnFarmButtonClick and builds the slot dictionary;
     * ReloadViews repeats this. Because the dictionary is keyed by Slot, RebindViews must run
     * again whenever a view's slot changes. A click on a slot either places a farm held by
     * SetWaitingForApply, opens the inventory selection dialog, or reports that the slot is
     * locked. Flying coins come from a pool built from _movingObjectSample and go back to it when
     * their move ends.
     */
    using System.Collections.Generic;
using UnityEngine;
using Branovia.BitcoinDealer.Library.Collections;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Farming
{
    public class FarmViewsController : MonoBehaviour
    {

        [SerializeField] 
        private GameMovingObjectZ _movingObjectSample;

        [SerializeField] 
        private Transform _coinDestAnchor;

        /// <summary>
        /// Slot number to view. Per-slot calls do nothing for a slot that is not a key.
        /// </summary>
        private readonly Dictionary<int, FarmView> _viewsDict = new Dictionary<int, FarmView>(); 
        
        private GameObjectPool _movingObjectPool;

        private FarmSamplesContainer _samplesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;
        private List<FarmView> _farmViews;
        /// <summary>
        /// Farm to place in the next unlocked slot the player clicks; null when none is pending.
        /// </summary>
        private InventoryFarm _waitingForApplyFarm;

        private void Awake()
        {
            _samplesContainer = GetComponent<FarmSamplesContainer>();

            _currencySpritesContainer = FindObjectOfType<CurrencySpritesContainer>();
            
            // Pool of clones of the moving-coin sample.
            _movingObjectPool = new GameObjectPool(_movingObjectSample.gameObject, null);

            LoadViews();
            RebindViews();
        }

        public void ReloadViews()
        {
            ClearViews();
            LoadViews();
            RebindViews();
        }

        public void RebindViews()
        {
            _viewsDict.Clear();
            foreach (FarmView farmView in _farmViews) {
                // The indexer is used, so when two views share a slot the later one replaces the
                // earlier one instead of throwing.
                _viewsDict[farmView.Slot] = farmView;
            }
        }

        public void ClearViews()
        {
            // Null before the first LoadViews.
            if (_farmViews != null) {
                _farmViews.Clear();
            }
            _viewsDict.Clear();
        }

        private void LoadViews()
        {
            _farmViews = FindObjectsOfType<FarmView>().ToList();
            foreach (FarmView farmView in _farmViews) {
                // The handler passes on only the slot, which the view reads at click time.
                farmView.SetButtonClickHandler((view, slot) => OnFarmButtonClick(slot));
            }
        }

        public void SetWaitingForApply(InventoryFarm farm)
        {
            _waitingForApplyFarm = farm;

            // Only unlocked slots start or stop pulsing.
            foreach (FarmView view in _viewsDict.Values.Where(view => FarmUtils.IsSlotUnlocked(view.Slot))) {
                view.SetWaitingForApply(_waitingForApplyFarm != null);
            }
        }

        public void OnFarmButtonClick(int slot, Dialog.DialogHiddenHandler hiddenHandler = null)
        {
            if (FarmUtils.IsSlotUnlocked(slot)) {
                // Place the pending farm, then clear it, which also stops the pulsing.
                if (_waitingForApplyFarm != null) {
                    // Setup farm by applying
                    BitcoinStaticContainer.FarmsController.SetFarmToSlot(slot, _waitingForApplyFarm);
                    SetWaitingForApply(null);
                } else {
                    // Load dialog
                    List<InventoryFarm> sourceFarms = new List<InventoryFarm>();
                    List<InventoryFarm> sortedInFarms = new List<InventoryFarm>();

                    InventoryFarm currentFarmInSlot = BitcoinStaticContainer.FarmsController.GetFarm(slot);
                    if (currentFarmInSlot != null) {
                        sourceFarms.Add(currentFarmInSlot);
                        sortedInFarms.Add(currentFarmInSlot);
                    }
                    sourceFarms.AddRange(InventoryUtils.GetFreeFarms());
                    SelectFarmCallback callback = new SelectFarmCallback(BitcoinStaticContainer.FarmsController, slot);

                    FindObjectOfType<BitcoinDialogContainer>().ShowInventorySelectDialog(sourceFarms, sortedInFarms,
                        callback, hiddenHandler);
                }
            } else {
                // Slots 5 and 6 have their own locked-slot messages; every other locked slot gets
                // the general one.
                switch (slot) {
                    case 5:
						FindObjectOfType<BitcoinDialogContainer>().ShowOneButtonDialog(
							"FarmSlotLocked_title", 
							"FarmSlotLocked_15k_message", null);
						break;
					case 6:
						FindObjectOfType<BitcoinDialogContainer>().ShowOneButtonDialog(
							"FarmSlotLocked_title",
							"FarmSlotLocked_currency_count_message", null);
						break;
                    default:
                        FindObjectOfType<BitcoinDialogContainer>().ShowOneButtonDialog(
                            "FarmSlotLocked_title",
                            "FarmSlotLocked_message", null);
                        break;
                }
            }
        }

        public void SetSlotProgress(int slot, float progress, float coinFillingSpeed)
        {
            if (_viewsDict.ContainsKey(slot)) {
                _viewsDict[slot].SetProgress(progress, coinFillingSpeed);
            }
        }

        public void SetFarmWorking(int slot, bool working)
        {
            if (_viewsDict.ContainsKey(slot)) {
                _viewsDict[slot].SetWorking(working);
            }
        }

        public void ShowFlyingCoin(int slot, Currency currency)
        {
            if (_viewsDict.ContainsKey(slot)) {
                ShowFlyingCoin(_viewsDict[slot].CurrencyIconPosition, currency);
                StaticContainer.SoundPlayer.PlaySound("11_coin", 1f);
            }
        }

        public void SetCurrency(int slot, Currency currency)
        {
            if (_viewsDict.ContainsKey(slot)) {
                _viewsDict[slot].SetCurrency(_currencySpritesContainer, currency);
            }
        }

        public void SetFarm(int slot, InventoryFarm farm, Currency currency)
        {
            if (_viewsDict.ContainsKey(slot)) {
                // Slots up to HomeFarmsCount show their own number, and later slots start again
                // from 1; if HomeFarmsCount were 4, slot 6 would show 2.
                int number = (slot <= FarmUtils.HomeFarmsCount) ? slot : (slot - FarmUtils.HomeFarmsCount);
                _viewsDict[slot].Setup(_samplesContainer, number, farm);
                // SetCurrency runs after Setup because the currency icon appears only once a farm
                // object exists.
                _viewsDict[slot].SetCurrency(_currencySpritesContainer, currency);
            }
        }

        public void ShowFlyingCoin(Vector3 startPosition, Currency currency)
        {
            GameObject movingObject = _movingObjectPool.Obtain();
            movingObject.SetActive(true);

            // Keep the moving object's own depth rather than the source's.
            startPosition.z = movingObject.transform.position.z;

            Transform parentTransform = _movingObjectSample.transform.parent;
            if (parentTransform != null) {
                movingObject.transform.SetParent(parentTransform);
                // Movement is Local, so the start point is shifted by the parent's position.
                startPosition -= parentTransform.position;
            }

            movingObject.GetComponent<Image>().sprite = FindObjectOfType<CurrencySpritesContainer>().GetBigCurrencySprite(currency);

            // Scale coin
            GameScalingObject scalingObject = movingObject.GetComponent<GameScalingObject>();
            scalingObject.Duration = 0.2f;
            scalingObject.Scale(new Vector3(1f, 1f, 1f), new Vector3(1.1f, 1.1f, 1.1f), 
                () => {
                    scalingObject.Duration = 0.3f;
                    scalingObject.Scale(new Vector3(1.1f, 1.1f, 1.1f), new Vector3(1.1f, 1.1f, 1.1f),
                        () => {
                            scalingObject.Duration = 0.4f;
                            scalingObject.Scale(new Vector3(1.1f, 1.1f, 1.1f), new Vector3(0.1f, 0.1f, 0.1f), null);
                        });
                });

            // Move coin
            GameMovingObjectZ movingObjectZ = movingObject.GetComponent<GameMovingObjectZ>();
            movingObjectZ.Local = true;
            movingObjectZ.Interpolator = new AccelerateInterpolator();
            movingObjectZ.Duration = 0.9f;
            // Curved path from the start point through a control point to the destination anchor.
            // The control point is the midpoint between the start and (-4.624, -0.248), raised by
            // 3; a start at x 0, y 0 gives x -2.312, y 2.876.
            movingObjectZ.Move(startPosition, 
                // center between button position in board and coin position 
                // + bit up center
                (startPosition + new Vector3(-4.624f, -0.248f, 0)) / 2 + new Vector3(0f, 3.0f, 0f),
                _coinDestAnchor.transform.localPosition, () => {
                    // At the end of the move the coin is deactivated and returned to the pool.
                    movingObject.SetActive(false);
                    _movingObjectPool.Free(movingObject);
                });
        }

        /// <summary>
        /// Dialog callback bound to the one slot the dialog was opened for.
        /// </summary>
        private class SelectFarmCallback : SelectInventoryDialog.ICallback
        {
            private readonly FarmsController _farmsController;
            private readonly int _slot;

            public SelectFarmCallback(FarmsController farmsController, int slot)
            {
                _farmsController = farmsController;
                _slot = slot;
            }

            public void OnSelectClicked(SelectInventoryDialog dialog, InventoryFarm farm)
            {
                _farmsController.SetFarmToSlot(_slot, farm);
                StaticContainer.SoundPlayer.PlaySound("10_farm_change", 1f);
                // Selecting a farm hides the dialog; deselecting leaves it open.
                dialog.Hide();
            }

            public void OnDeselectClicked(SelectInventoryDialog dialog, InventoryFarm farm)
            {
                _farmsController.SetFarmToSlot(_slot, null);
                StaticContainer.SoundPlayer.PlaySound("10_farm_change", 1f);
            }
        }
	}
}
