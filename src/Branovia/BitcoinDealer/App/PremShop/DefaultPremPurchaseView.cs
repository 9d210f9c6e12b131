/*
 * Fills one premium shop row from a PremPurchaseItem. SetupSprites must run before SetupData,
 * which reads both sprite containers; SetupData keeps the item and the buy handler, and a buy
 * click passes both to that handler. For farm items the row also shows the farm's characteristics
 * text and acts as adapter for a nested list of small currency icons, one per currency entry of
 * the farm type. An owned purchase shows the purchased sign in place of the buy button.
 */
using System.Collections;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.PremShop
{
    public class DefaultPremPurchaseView : MonoBehaviour, ListView.IListAdapter
    {
        [SerializeField]
        private Image _purchasedSign;
        [SerializeField]
        private Image _iconImage;
        [SerializeField]
        private LocalizedText _nameText;
        [SerializeField]
        private LocalizedText _descriptionText;
        [SerializeField]
        private LocalizedText _charsText;
        [SerializeField]
        private ListView _currenciesList;
        [SerializeField]
        private LocalizedText _priceText;

        private PremPurchaseSpritesContainer _premPurchaseSpritesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;
        
        [SerializeField]
        private Button _buyButton;
        
        /// <summary>
        /// Receives the clicked view and the item it was set up with.
        /// </summary>
        public delegate void BuyClickHandler(DefaultPremPurchaseView view, PremPurchaseItem premPurchaseItem);
        
        private PremPurchaseSpritesContainer _spritesContainer;
        private BuyClickHandler _onBuyClicked;

        private PremPurchaseItem _premPurchaseItem;
        private FarmTypeItem _farmTypeItem;

        private void Start()
        {
            _buyButton.onClick.AddListener(() =>
            {
                // Uses the handler and item from the latest SetupData call, so SetupData must have
                // run before the button is clicked.
                _onBuyClicked(this, _premPurchaseItem);
            });
        }

        public void SetupSprites(PremPurchaseSpritesContainer premPurchaseSpritesContainer, CurrencySpritesContainer currencySpritesContainer)
        {
            _premPurchaseSpritesContainer = premPurchaseSpritesContainer;
            _currencySpritesContainer = currencySpritesContainer;
        }

        public void SetupData(PremPurchaseItem premPurchaseItem, BuyClickHandler onBuyClicked)
        {
            _premPurchaseItem = premPurchaseItem;
            _onBuyClicked = onBuyClicked;

            _iconImage.sprite = _premPurchaseSpritesContainer.GetSprite(premPurchaseItem.PremPurchase);
            StartCoroutine(FixIconSize());
            _nameText.SetText(premPurchaseItem.NameKey);
            _descriptionText.SetText(premPurchaseItem.DescriptionKey);
            // Only FarmPremPurchaseItem entries get the characteristics text and the currency
            // list; other items hide both.
            FarmPremPurchaseItem farmPremPurchaseitem = premPurchaseItem as FarmPremPurchaseItem;
            if (farmPremPurchaseitem != null)
            {
                _farmTypeItem = FarmTypeItem.Items[farmPremPurchaseitem.FarmType];
                
                // Joins the farm description and the extraction-money text, which is formatted
                // with the approximate hourly mining amount, using a space.
                _charsText.SetMultiText(" ", 
                    new Tuple<string, object[]>("Farm_description", new object[0]),
                    new Tuple<string, object[]>("Farm_description_extraction_money", new object[] { InventoryUtils.GetApproximateMinePerHour(_farmTypeItem) }));
                _charsText.gameObject.SetActive(true);

                // Hooks this view in as the list's adapter, so the list draws on GetItemsCount and
                // SetupView.
                _currenciesList.SetAdapter(this);
                _currenciesList.gameObject.SetActive(true);
            }
            else
            {
                _charsText.gameObject.SetActive(false);

                _currenciesList.gameObject.SetActive(false);
            }

            // The price goes in as cents to the real money format.
            _priceText.SetText("real_money_format", _premPurchaseItem.PriceCents);

            // Owned purchases show the sign and hide the buy button, so this row offers no second
            // purchase.
            if (BitcoinStaticContainer.PremFeaturesState.HasPurchase(premPurchaseItem.PremPurchase))
            {
                _purchasedSign.gameObject.SetActive(true);
                _buyButton.gameObject.SetActive(false);
            }
            else
            {
                _purchasedSign.gameObject.SetActive(false);
                _buyButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Waits for the end of the frame before sizing the icon to its sprite's native size.
        /// </summary>
        private IEnumerator FixIconSize()
        {
            yield return new WaitForEndOfFrame();
            _iconImage.SetNativeSize();
        }

        public int GetItemsCount()
        {
            // Zero until a farm item has been set up.
            return _farmTypeItem != null ? _farmTypeItem.CurrencyData.Count : 0;
        }

        public void SetupView(int i, GameObject itemObject)
        {
            // Index i follows the order of the farm type's CurrencyData.
            itemObject.GetComponent<Image>().sprite = _currencySpritesContainer.GetSmallCurrencySprite(_farmTypeItem.CurrencyData[i].Currency);
        }
    }
}
