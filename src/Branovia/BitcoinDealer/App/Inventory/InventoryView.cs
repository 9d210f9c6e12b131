/*
 * Renders one owned farm in the inventory list. SetupSprites supplies sprite sources, then
 * SetupData binds a farm and callback and fills texts, buttons and the currency icon list. The
 * view itself is that list's adapter. Button clicks go to the ICallback with the bound farm. While
 * enabled, a repeating timer switches the remove button's label between its remove and broken
 * texts based on the working money left.
 */
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Inventory
{
    public class InventoryView: MonoBehaviour, ListView.IListAdapter
    {
        /// <summary>
        /// Receives this row's button presses, each with the view and the farm bound at click time.
        /// </summary>
        public interface ICallback
        {
            void OnApplyClicked(InventoryView view, InventoryFarm farm);
            void OnRemoveClicked(InventoryView view, InventoryFarm farm);
            void OnSellClicked(InventoryView view, InventoryFarm farm);
        }

        [SerializeField] private Image _activatSign;

        [SerializeField] private Image _iconImage;
        [SerializeField] private LocalizedText _nameText;
        [SerializeField] private LocalizedText _descriptionText;
        [SerializeField] private LocalizedText _charsText;

        [SerializeField] private ListView _currenciesList;

        [SerializeField] private LocalizedText _priceText;

        [SerializeField] private Button _applyButton;
        [SerializeField] private Button _removeButton;
        [SerializeField] private Button _sellButton;
        [SerializeField] private LocalizedText _removeButtonText;

        /// <summary>
        /// Set by SetupSprites and read by SetupData and SetupView, so SetupSprites must be called
        /// first.
        /// </summary>
        private FarmSpritesContainer _farmSpritesContainer;

        private Currencies.CurrencySpritesContainer _currencySpritesContainer;

        private ICallback _callback;

        private InventoryFarm _farm;
        private FarmTypeItem _farmTypeItem;

        /// <summary>
        /// The listeners read _farm and _callback when clicked, not when registered, so rebinding
        /// with SetupData needs no new listeners. SetupData must run before any click.
        /// </summary>
        private void Start()
        {
            _applyButton.onClick.AddListener(() => { _callback.OnApplyClicked(this, _farm); });
            _removeButton.onClick.AddListener(() => { _callback.OnRemoveClicked(this, _farm); });
            _sellButton.onClick.AddListener(() => { _callback.OnSellClicked(this, _farm); });
        }

        private void OnEnable()
        {
            // The first refresh comes after a random 0 to 2 s delay, then every 2 s, which
            // staggers rows enabled together.
            InvokeRepeating("UpdateBrokenState", Random.Range(0f, 2f), 2f);
        }

        private void OnDisable()
        {
            // Cancels by method name, so this string and the one in OnEnable must match
            // UpdateBrokenState exactly.
            CancelInvoke("UpdateBrokenState");
        }

        private void UpdateBrokenState()
        {
            // The timer can fire before SetupData binds a farm, so nothing happens until then.
            if (_farm != null)
            {
                // A farm with zero or negative working money left shows the broken label.
                _removeButtonText.SetText(_farm.GetWorkingMoneyLeft() > 0
                    ? "inventory_dialog_remove"
                    : "inventory_dialog_broken");
            }
        }

        public void SetupSprites(FarmSpritesContainer farmSpritesContainer, Currencies.CurrencySpritesContainer currencySpritesContainer)
        {
            _farmSpritesContainer = farmSpritesContainer;
            _currencySpritesContainer = currencySpritesContainer;
        }

        /// <summary>
        /// When active is true, the row shows the active sign and remove button and hides apply;
        /// otherwise the reverse. Farms that PremPurchaseUtils reports as premium get no price text
        /// and no sell button.
        /// </summary>
        public void SetupData(InventoryFarm farm, bool active, ICallback callback)
        {
            _farm = farm;
            _callback = callback;

            // Must be set before SetAdapter below, because the adapter methods read its
            // CurrencyData.
            _farmTypeItem = FarmTypeItem.Items[farm.FarmType];
            _iconImage.sprite = _farmSpritesContainer.GetFarmSprite(farm.FarmType, FarmViewSide.Bot);

            if (farm.IsNormalDuration())
            {
                _nameText.SetMultiText("\n", _farmTypeItem.NameKey, "Farm_description_normal_duration_text");
            }
            else
            {
                _nameText.SetMultiText("\n", _farmTypeItem.NameKey, "Farm_description_low_duration_text");
            }
            _descriptionText.SetText("Farm_description");
            _charsText.SetText("Farm_description_extraction_money", InventoryUtils.GetApproximateMinePerHour(_farmTypeItem));
            _currenciesList.SetAdapter(this);

            if (active)
            {
                _activatSign.gameObject.SetActive(true);
                _applyButton.gameObject.SetActive(false);
                _removeButton.gameObject.SetActive(true);
            }
            else
            {
                _activatSign.gameObject.SetActive(false);
                _applyButton.gameObject.SetActive(true);
                _removeButton.gameObject.SetActive(false);
            }

            if (!PremPurchaseUtils.IsFarmPrem(farm.FarmType))
            {
                _priceText.SetText("inventory_dialog_farm_price", _farmTypeItem.Price.Value);
                _priceText.gameObject.SetActive(true);

                _sellButton.gameObject.SetActive(true);
            }
            else
            {
                _priceText.gameObject.SetActive(false);

                _sellButton.gameObject.SetActive(false);
            }

            // Sets the remove label now instead of waiting up to 2 s for the timer.
            UpdateBrokenState();
        }

        public int GetItemsCount()
        {
            // Returns zero before any farm is bound, so an early adapter query is harmless.
            return _farmTypeItem?.CurrencyData.Count ?? 0;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            itemObject.GetComponent<Image>().sprite = _currencySpritesContainer.GetSmallCurrencySprite(_farmTypeItem.CurrencyData[i].Currency);
        }
    }
}
