/*
 * Shows a purchase confirmation for one shop farm by choosing between two child views. Setup looks
 * for a premium purchase item tied to the farm's type. If there is none, the regular ShopItemView
 * is shown and wired to the buy handler. Otherwise the premium view is shown and wired to the
 * premium handler. Both callbacks pass this dialog back so the caller can hide it.
 */
using System.Linq;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.Library.Dialogs;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Shop
{
    public class ShopConfirmDialog : Dialog
    {
        public delegate void BuyClickedHandler(ShopConfirmDialog dialog, FarmShopItem farmShopItem);

        public delegate void PremBuyClickedHandler(ShopConfirmDialog dialog, PremPurchaseItem premPurchaseItem);
        
        private FarmShopItem _item;

        public void Setup(FarmShopItem item, BuyClickedHandler onBuyClicked, PremBuyClickedHandler onPremBuyClicked)
        {
            // Picks the first premium item whose farm type matches the offer; null means the farm
            // is bought with in-game money.
            var premPurchaseItem = PremPurchaseItem.Items.Values.FirstOrDefault(pp => pp is FarmPremPurchaseItem && ((FarmPremPurchaseItem) pp).FarmType == item.Farm.FarmType);

            var itemView = GetComponentInChildren<ShopItemView>();
            var premItemView = GetComponentInChildren<DefaultPremPurchaseView>();

            if (premPurchaseItem == null)
            {
                itemView.gameObject.SetActive(true);
                premItemView.gameObject.SetActive(false);
                itemView.SetupSprites(FindObjectOfType<FarmSpritesContainer>(), FindObjectOfType<Currencies.CurrencySpritesContainer>());
                itemView.Setup(item, delegate { onBuyClicked(this, item); });
            }
            else
            {
                itemView.gameObject.SetActive(false);
                premItemView.gameObject.SetActive(true);
                premItemView.SetupSprites(FindObjectOfType<PremPurchaseSpritesContainer>(), FindObjectOfType<Currencies.CurrencySpritesContainer>());
                premItemView.SetupData(premPurchaseItem, (view, purchaseItem) => onPremBuyClicked(this, premPurchaseItem));
            }            
        }
    }
}
