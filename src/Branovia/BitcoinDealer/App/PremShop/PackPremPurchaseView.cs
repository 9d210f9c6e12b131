/*
 * Fills one pack row of the premium shop: icon, name, description, the summed price of the bundled
 * items as the previous price, and the pack's own price. SetupSprites must run before SetupData,
 * which reads the sprite container. A buy click passes this view and its item to the handler given
 * to SetupData, and an owned pack shows the purchased sign in place of the buy button.
 */
using System.Collections;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.PremShop
{
    public class PackPremPurchaseView : MonoBehaviour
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
        private LocalizedText _prevPriceText;
        [SerializeField]
        private LocalizedText _priceText;

        private PremPurchaseSpritesContainer _premPurchaseSpritesContainer;

        [SerializeField]
        private Button _buyButton;

        public delegate void BuyClickHandler(PackPremPurchaseView view, PremPurchaseItem premPurchaseItem);

        private PremPurchaseSpritesContainer _spritesContainer;
        private BuyClickHandler _onBuyClicked;

        private PackPremPurchaseItem _premPurchaseItem;

        private void Start()
        {
            // Added once in Start; the lambda reads the handler and item current at click time.
            _buyButton.onClick.AddListener(() => { _onBuyClicked(this, _premPurchaseItem); });
        }

        public void SetupSprites(PremPurchaseSpritesContainer premPurchaseSpritesContainer)
        {
            _premPurchaseSpritesContainer = premPurchaseSpritesContainer;
        }

        public void SetupData(PackPremPurchaseItem premPurchaseItem, BuyClickHandler onBuyClicked)
        {
            _premPurchaseItem = premPurchaseItem;
            _onBuyClicked = onBuyClicked;

            _iconImage.sprite = _premPurchaseSpritesContainer.GetSprite(premPurchaseItem.PremPurchase);
            StartCoroutine(FixIconSize());
            _nameText.SetText(premPurchaseItem.NameKey);
            _descriptionText.SetText(premPurchaseItem.DescriptionKey);
            // The previous price is the sum of the bundled items' prices in cents, shown next to
            // the pack's own price.
            _prevPriceText.SetText("real_money_format", _premPurchaseItem.PackItemsPriceCents);
            _priceText.SetText("real_money_format", _premPurchaseItem.PriceCents);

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
        /// Sizes the icon to its sprite's native size only at the end of the frame in which the
        /// sprite was set.
        /// </summary>
        private IEnumerator FixIconSize()
        {
            yield return new WaitForEndOfFrame();
            _iconImage.SetNativeSize();
        }
    }
}
