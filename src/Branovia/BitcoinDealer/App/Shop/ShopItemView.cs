/*
 * Shows a regular farm offer with its icon, name, description, approximate hourly mining, the
 * currencies the farm yields, its in-game price and a buy button. Callers must call SetupSprites
 * before Setup, because Setup reads the farm sprite container. The view is also the adapter for
 * its own currency list, which reads the farm type's currency data. The button forwards to
 * whichever handler the last Setup stored.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Shop
{
    public class ShopItemView : MonoBehaviour, ListView.IListAdapter
    {
        public delegate void BuyClickedHandler(ShopItemView view, FarmShopItem farmShopItem);

        [SerializeField] private Image _iconImage;
        [SerializeField] private LocalizedText _nameText;
        [SerializeField] private LocalizedText _descriptionText;
        [SerializeField] private LocalizedText _charsText;
        [SerializeField] private ListView _currenciesList;
        [SerializeField] private LocalizedText _priceText;
        [SerializeField] private Button _buyButton;
        
        private BuyClickedHandler _onBuyClicked;
        private FarmSpritesContainer _farmSpritesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;
        
        private FarmShopItem _farmShopItem;
        private FarmTypeItem _farmTypeItem;

        private void Start()
        {
            // The listener reads the fields at click time, so a later Setup retargets the button
            // without adding a second listener.
            _buyButton.onClick.AddListener(() => _onBuyClicked(this, _farmShopItem));
        }

        public void SetupSprites(FarmSpritesContainer farmSpritesContainer, CurrencySpritesContainer currencySpritesContainer)
        {
            _farmSpritesContainer = farmSpritesContainer;
            _currencySpritesContainer = currencySpritesContainer;
        }
        
        public void Setup(FarmShopItem farmShopItem, BuyClickedHandler onBuyCilcked)
        {
            _farmShopItem = farmShopItem;
            _onBuyClicked = onBuyCilcked;
            // This is cached so the currency list adapter methods can read the farm's currency
            // data.
            _farmTypeItem = FarmTypeItem.Items[farmShopItem.Farm.FarmType];

            _iconImage.sprite = _farmSpritesContainer.GetFarmSprite(_farmShopItem.Farm.FarmType, FarmViewSide.Bot);
            _nameText.SetMultiText("\n", _farmTypeItem.NameKey, "Farm_description_normal_duration_text");
            _descriptionText.SetText("Farm_description");
            _charsText.SetText("Farm_description_extraction_money", 
                Inventory.InventoryUtils.GetApproximateMinePerHour(_farmTypeItem));
            // The adapter is set after _farmTypeItem is assigned, so the list can query the count
            // and views from the new farm type.
            _currenciesList.SetAdapter(this);
            _priceText.SetText("money_format", _farmShopItem.Price);
        }
        
        public int GetItemsCount()
        {
            // Returns zero before the first Setup, so the list stays empty.
            return _farmTypeItem != null ? _farmTypeItem.CurrencyData.Count : 0;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            var currency = _farmTypeItem.CurrencyData[i].Currency;
            itemObject.GetComponent<Image>().sprite = _currencySpritesContainer.GetSmallCurrencySprite(currency);
        }
    }
}
