/*
 * Lists shop offers in a scrolling dialog that mixes farm items and premium purchase items in one
 * List<object>. As the list adapter, it maps each position to one of three view types. It then
 * configures the matching view: a regular farm view, a pack premium view, or a default premium
 * view for a farm sold for real money. Button presses from any row go through private helpers to
 * the two handlers given to Setup, and each handler receives this dialog.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.DropJump.App.Products;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Shop
{
    public class ShopListDialog : Dialog, OptimizedTypedListView.IListAdapter
    {
        public delegate void BuyClickedHandler(ShopListDialog dialog, FarmShopItem farmShopItem);

        public delegate void PremBuyClickedHandler(ShopListDialog dialog, PremPurchaseItem premPurchaseItem);
        
        [SerializeField] private OptimizedTypedListView _listView;

        private BuyClickedHandler _onBuyClicked;
        private PremBuyClickedHandler _onPremBuyClicked;
        private FarmSpritesContainer _farmSpritesContainer;
        private CurrencySpritesContainer _currencySpritesContainer;
        private PremPurchaseSpritesContainer _premPurchaseSpritesContainer;
        
        private List<object> _items;

        private void Awake()
        {
            // The sprite containers are looked up once in Awake and shared by every row that
            // SetupView configures.
            _farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
            _currencySpritesContainer = FindObjectOfType<CurrencySpritesContainer>();
            _premPurchaseSpritesContainer = FindObjectOfType<PremPurchaseSpritesContainer>();
        }

        public void Setup(List<object> items, BuyClickedHandler onBuyClicked, PremBuyClickedHandler onPremBuyClicked)
        {
            _items = items;
            _onBuyClicked = onBuyClicked;
            _onPremBuyClicked = onPremBuyClicked;
            // The adapter is assigned last, so the list view sees the new items and handlers when
            // it starts asking for rows.
            _listView.SetAdapter(this);
        }

        public int GetItemsCount()
        {
            return (_items.Count);
        }

        /// <summary>
        /// Type 0 is a farm bought with in-game money. Type 1 is a premium item listed in
        /// PremPurchaseItem.PackViewItems. Anything else is type 2. For example, a FarmShopItem
        /// whose type IsFarmPrem reports as premium fails the first check, is not a
        /// PremPurchaseItem, and so returns 2.
        /// </summary>
        public int GetViewTypeNumber(int position)
        {
            var item = _items[position];

            if (item is FarmShopItem && !PremPurchaseUtils.IsFarmPrem(((FarmShopItem) item).Farm.FarmType))
            {
                return 0;
            }

            if (item is PremPurchaseItem && PremPurchaseItem.PackViewItems.Contains(((PremPurchaseItem) item).PremPurchase))
            {
                return 1;
            }

            return 2;
        }

        public void SetupView(int position, int type, GameObject itemObject)
        {
            var item = _items[position];
            if (type == 0)
            {
                var itemView = itemObject.GetComponent<ShopItemView>();
                itemView.SetupSprites(_farmSpritesContainer, _currencySpritesContainer);
                itemView.Setup((FarmShopItem) item, OnBuyCilcked);
            }
            else if (type == 1)
            {
                var premItemView = itemObject.GetComponent<PackPremPurchaseView>();
                premItemView.SetupSprites(_premPurchaseSpritesContainer);
                premItemView.SetupData((PackPremPurchaseItem) item,
                    (view, ppi) => OnPremBuyClicked(ppi));
            }
            else
            {
                var premItemView = itemObject.GetComponent<DefaultPremPurchaseView>();
                premItemView.SetupSprites(_premPurchaseSpritesContainer, _currencySpritesContainer);
                // Type 2 rows are cast to FarmShopItem, and the premium item is looked up from
                // that farm's type rather than taken from the list.
                premItemView.SetupData(PremPurchaseUtils.GetPremPurcahseItem(((FarmShopItem) item).Farm.FarmType),
                    (view, ppi) => OnPremBuyClicked(ppi));
            }
        }

        private void OnPremBuyClicked(PremPurchaseItem premPurchaseItem)
        {
            _onPremBuyClicked(this, premPurchaseItem);
        }
        
        private void OnBuyCilcked(ShopItemView view, FarmShopItem farmShopItem)
        {
            _onBuyClicked(this, farmShopItem);
        }
    }
}
