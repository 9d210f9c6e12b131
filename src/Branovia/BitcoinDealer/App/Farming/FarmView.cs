/*
 * Displays one farm slot in the scene: a pooled farm object with a Spine animation, a coin icon
 * whose sprite mask reveals mining progress, a slot number, optional wires and a setup button.
 * Setup swaps the farm object only when the farm type or number changes, returning the old object
 * to the FarmSamplesContainer it came from. Setup and SetCurrency both finish in
 * UpdateCurrencyView, so the coin icon shows only once a currency is set and a farm object exists.
 * SetProgress stores a progress value and a fill speed, and Update advances the progress each
 * frame. Button clicks go to the handler given by SetButtonClickHandler, which must be set before
 * the first click.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Branovia.BitcoinDealer.Library.View;
using TMPro;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.Library.Dialogs;
using Spine;
using Branovia.BitcoinDealer.Library.Common;
namespace Branovia.BitcoinDealer.App.Farming
{
    public class FarmView : MonoBehaviour
	{

		/// <summary>
		/// Slot used when _slot is left at 0 in the inspector; see Awake.
		/// </summary>
		[SerializeField]
        private int _baseSlot;
        [SerializeField]
        private int _slot;
        [SerializeField]
        private FarmViewSide _side;

        [SerializeField]
        private SpriteRenderer _coinImageBack;
        [SerializeField]
        private SpriteRenderer _coinSprite;
        
        [SerializeField]
        private Tint2DButton _setupButton;
        
        [SerializeField]
        private TextMeshPro _numberText;

        [SerializeField]
        private GameObject _wireObject;

        /// <summary>
        /// Mask on the coin sprite whose alphaCutoff holds the progress, from 0 to 1.
        /// </summary>
        private SpriteMask _coinProgress;

        private GameObject _farmObject;

        private Renderer _farmRenderer;
        private SkeletonAnimation _farmAnimation;

        private FarmType _currFarmType;
        private int _number = -1;
        
        private Currency _currency;
        private CurrencySpritesContainer _currencySpritesConatiner;

        /// <summary>
        /// False until the first Setup, so the first call always builds the view, even for an empty
        /// slot whose number already matches.
        /// </summary>
        private bool _farmTypeUpdated;

        /// <summary>
        /// Button alpha for an empty slot: 0.6 when the slot is unlocked, 0.3 when it is locked; a
        /// filled slot is fully opaque.
        /// </summary>
        private static readonly Color TransparentButtonColor = new Color(1, 1, 1, 0.6f);
        private static readonly Color BlockedTransparentButtonColor = new Color(1, 1, 1, 0.3f);
        private static readonly Color OpaqueButtonColor = Color.white;

        private ButtonClickHandler _onButtonClick;

        private void Awake()
        {
            // A slot of 0 means "use the base slot"; the Slot setter can change it later, and the
            // controller keys its dictionary on it.
            if (_slot == 0) {
                _slot = _baseSlot;
            }
            _coinProgress = _coinSprite.GetComponent<SpriteMask>();
        }

        private void Start()
        {
            // The lambda reads _slot at click time, so a later Slot change is used without
            // rewiring.
            _setupButton.OnClick += () => _onButtonClick(this, _slot);
            SetWaitingForApply(false);
        }

        private void Update()
        {
            // A speed of 0 freezes the progress at the last SetProgress value; for example,
            // progress 0.5 at speed 0.25 reaches 1 after two seconds and is clamped there.
            if (_progressSpeed > 0)
            {
                // Accelerated speed
                _progress = Mathf.Clamp01(_progress + Time.deltaTime * _progressSpeed);
                _coinProgress.alphaCutoff = _progress;
            }

            if (_farmObject != null)
            {
                // The skeleton animates only while its renderer is visible to some camera, so
                // farms off screen do not update.
                if (_farmRenderer.isVisible) {
                    if (!_farmAnimation.enabled) {
                        _farmAnimation.enabled = true;
                    }
                } else {
                    if (_farmAnimation.enabled) {
                        _farmAnimation.enabled = false;
                    }
                }
            }
        }

        public void Setup(FarmSamplesContainer farmSamplesContainer, int number, InventoryFarm farm)
        {
            // A null farm is treated as an empty slot.
            FarmType farmType = farm?.GetFarmType() ?? FarmType.None;

            // Do not update view if farm is already set
            if (_farmTypeUpdated && farmType == _currFarmType && number == _number) {
                return;
            }

            // Release the old object back to the pool, take it out of this view's hierarchy and
            // stop its animation before any new one is spawned.
            if (_farmObject != null) {
                // Free old farm object
                farmSamplesContainer.FreeFarmObject(_currFarmType, _farmObject);
                _farmObject.transform.parent = transform.root;
                _farmObject = null;

                _farmAnimation.state.ClearTracks();
                _farmAnimation.enabled = false;
                _farmAnimation = null;
                _farmRenderer = null;
            }

            _currFarmType = farmType;
            _number = number;
            if (_currFarmType != FarmType.None) {
                // Spawn new farm object
                _farmObject = farmSamplesContainer.GetFarmObjectFromPool(_currFarmType);
                _farmObject.transform.parent = transform;
                // Top-side farms sit 0.055 units lower than bottom-side ones.
                _farmObject.transform.localPosition = new Vector3(0, (_side == FarmViewSide.Bot) ? 0 : (-0.055f), 0);
                _farmObject.SetActive(true);

                _farmRenderer = _farmObject.GetComponentInChildren<Renderer>();
                _farmAnimation = _farmObject.GetComponentInChildren<SkeletonAnimation>();

                // farm cannot be null here, because a null farm gives FarmType.None. It animates
                // only if it is working and has money left.
                SetWorking(farm.IsWorking() && (farm.GetWorkingMoneyLeft() > 0));
                _setupButton.NormalColor = OpaqueButtonColor;

                // Enable wires 
                if (_wireObject != null) {
                    _wireObject.SetActive(true);
                }

                _numberText.text = number.ToString();
            } else {
                // Disable wires
                if (_wireObject != null) {
                    _wireObject.SetActive(false);
                }

                // An empty slot's button is dimmed, and dimmed more when the slot is locked.
                if (FarmUtils.IsSlotUnlocked(_slot)) {
                    _setupButton.NormalColor = TransparentButtonColor;
                } else {
                    _setupButton.NormalColor = BlockedTransparentButtonColor;
                }

                _numberText.text = string.Empty;
            }
            _farmTypeUpdated = true;
            UpdateCurrencyView();
        }

        public void SetCurrency(CurrencySpritesContainer currencySpritesContainer, Currency currency)
        {
            _currencySpritesConatiner = currencySpritesContainer;
            _currency = currency;
            UpdateCurrencyView();
        }

        private void UpdateCurrencyView()
        {
            // The icon needs both a currency and a spawned farm object.
            if (_currency != Currency.None && _farmObject != null) {
                Sprite currencySprite = _currencySpritesConatiner.GetSmallCurrencySprite(_currency);
                _coinSprite.sprite = currencySprite;
                _coinImageBack.sprite = currencySprite;

                _coinSprite.gameObject.SetActive(true);
                _coinImageBack.gameObject.SetActive(true);
            } else {
                _coinSprite.gameObject.SetActive(false);
                _coinImageBack.gameObject.SetActive(false);
            }
        }

        private float _progress;
        private float _progressSpeed;

        public void SetProgress(float progress, float fillSpeed)
        {
            _progress = progress;
            _progressSpeed = fillSpeed;
            // The cutoff is applied at once, so the coin shows the progress even when the speed is
            // 0.
            _coinProgress.alphaCutoff = progress;
        }

        public void SetWorking(bool working)
        {
            if (_farmObject == null) return;

            // The animation name matches the side the view sits on.
            string animName = _side == FarmViewSide.Bot ? "bot" : "top";
            if (working) {
                // Restart only when track 0 is empty or is playing a different animation, so
                // repeated calls do not reset the loop.
                if (_farmAnimation.state.GetCurrent (0) == null 
                    || !_farmAnimation.state.GetCurrent(0).Animation.name.Equals(animName)) {
                    _farmAnimation.state.ClearTracks ();
                    _farmAnimation.skeleton.SetToSetupPose ();
                    _farmAnimation.state.SetAnimation (0, animName, true);
                    _farmAnimation.skeleton.UpdateWorldTransform ();
                }
            } else {
                _farmAnimation.state.ClearTracks ();
                _farmAnimation.skeleton.SetToSetupPose ();
                // An idle farm is frozen on the last frame of its side's animation.
                _farmAnimation.skeleton.PoseWithAnimation (animName, _farmAnimation.skeleton.data.FindAnimation(animName).Duration,
                    false);
                _farmAnimation.skeleton.UpdateWorldTransform ();
            }
        }


        public void SetWaitingForApply(bool waitingForApply)
        {
            // The setup button must carry a FarmButtonPulse component.
            FarmButtonPulse pulsar = _setupButton.GetComponent<FarmButtonPulse> ();
            pulsar.Active = waitingForApply;
        }

        public void SetButtonClickHandler(ButtonClickHandler onButtonClick)
        {
            _onButtonClick = onButtonClick;
        }

        public int Slot
        {
            get => _slot;
            set => _slot = value;
        }

        public int BaseSlot => _baseSlot;

        /// <summary>
        /// World position of the coin icon, used as the start point of a flying coin.
        /// </summary>
        public Vector2 CurrencyIconPosition => _coinSprite.transform.position;

        public delegate void ButtonClickHandler(FarmView view, int slot);
	}
}
