/*
 * One row of SelectInventoryDialog. SetupSprites and then SetupData bind a farm and fill its name,
 * duration note, description and mining estimate. The row lists the farm's currency icons with
 * itself as adapter. Select and deselect clicks go to the ICallback with the bound farm.
 */
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Inventory
{
    public class SelectInventoryView : MonoBehaviour, ListView.IListAdapter
    {
        public interface ICallback
        {
            void OnSelectClicked(SelectInventoryView view, InventoryFarm farm);
            void OnDeselectClicked(SelectInventoryView view, InventoryFarm farm);
        }

        [SerializeField] private Image _iconImage;
        [SerializeField] private LocalizedText _nameText;
        [SerializeField] private LocalizedText _descriptionText;
        [SerializeField] private LocalizedText _charsText;

        [SerializeField] private ListView _currenciesList;

        [SerializeField] private GameObject _selectSign;
        [SerializeField] private Button _selectButton;
        [SerializeField] private Button _deselectButton;

        private FarmSpritesContainer _farmSpritesContainer;

        private Currencies.CurrencySpritesContainer _currencySpritesContainer;

        private ICallback _callback;

        private InventoryFarm _farm;
        private FarmTypeItem _farmTypeItem;

        /// <summary>
        /// Clicks read the farm and callback bound at click time, so a reused row needs only
        /// SetupData.
        /// </summary>
        private void Start()
        {
            _selectButton.onClick.AddListener(() => { _callback.OnSelectClicked(this, _farm); });
            _deselectButton.onClick.AddListener(() => { _callback.OnDeselectClicked(this, _farm); });
        }

        public void SetupSprites(FarmSpritesContainer farmSpritesContainer, Currencies.CurrencySpritesContainer currencySpritesContainer)
        {
            _farmSpritesContainer = farmSpritesContainer;
            _currencySpritesContainer = currencySpritesContainer;
        }

        /// <summary>
        /// Needs the containers from SetupSprites. When selected is true, the select sign and
        /// deselect button show and the select button hides; otherwise the reverse, so exactly one
        /// button is visible.
        /// </summary>
        public void SetupData(InventoryFarm farm, bool selected, ICallback callback)
        {
            _farm = farm;
            _callback = callback;

            // Set before SetAdapter below, whose adapter calls read CurrencyData.
            _farmTypeItem = FarmTypeItem.Items[farm.FarmType];
            _iconImage.sprite = _farmSpritesContainer.GetFarmSprite(farm.FarmType, FarmViewSide.Bot);

            // Farms without normal duration get the low-duration note under the name.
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

            _selectSign.SetActive(selected);
            _selectButton.gameObject.SetActive(!selected);
            _deselectButton.gameObject.SetActive(selected);
        }

        public int GetItemsCount()
        {
            // Zero until a farm is bound.
            return _farmTypeItem?.CurrencyData.Count ?? 0;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            // Each item object needs an Image, which gets the small sprite of the i-th currency
            // entry.
            itemObject.GetComponent<Image>().sprite = _currencySpritesContainer.GetSmallCurrencySprite(_farmTypeItem.CurrencyData[i].Currency);
        }
    }
}
