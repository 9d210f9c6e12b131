/*
 * Displays one farm slot in the shop scene as a clickable sprite. SetupFarm fills the slot from a
 * FarmShopItem. An unlocked farm shows a price: an in-game amount for normal farm types, or the
 * matching premium item's cents price for other types. A locked farm shows a lock icon and a
 * darkened sprite, and a null item hides the slot. Clicks are raised through OnClick with the item
 * last passed to SetupFarm.
 */
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branovia.BitcoinDealer.App.Shop
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class ShopFarmView : MonoBehaviour, IPointerClickHandler
    {
        public delegate void ClickHandler(ShopFarmView farmView, FarmShopItem farmShopItem);

        [SerializeField] private FarmViewSide _side;
        [SerializeField] private LocalizedText _priceText;
        [SerializeField] private GameObject _lockIcon;
        [SerializeField] private ShopSlot _shopSlot;
        
        public event ClickHandler OnClick;

        private SpriteRenderer _farmSprite;
        private FarmShopItem _farmShopItem;

        private void Awake()
        {
            // SetupFarm relies on this cached renderer, so it must not be called before Awake.
            _farmSprite = GetComponent<SpriteRenderer>();
        }
        
        public void SetupFarm(FarmSpritesContainer spritesContainer, FarmShopItem farmShopItem)
        {
            _farmShopItem = farmShopItem;
            if (farmShopItem != null)
            {
                _farmSprite.sprite = spritesContainer.GetFarmSprite(_farmShopItem.Farm.FarmType, _side);
                if (InventoryUtils.IsFarmUnlocked(farmShopItem.Farm.FarmType))
                {
                    _priceText.gameObject.SetActive(true);
                    _lockIcon.gameObject.SetActive(false);
                    if (FarmTypeItem.NormalFarmTypes.Contains(farmShopItem.Farm.FarmType))
                    {
                        _priceText.SetText("money_format", _farmShopItem.Price);
                    }
                    else
                    {
                        // First is used here, so a non-normal farm type with no matching
                        // FarmPremPurchaseItem throws at this point instead of showing a price.
                        _priceText.SetText("real_money_format", PremPurchaseItem.Items.Values.First(ppi =>
                            ppi is FarmPremPurchaseItem &&
                            ((FarmPremPurchaseItem) ppi).FarmType == _farmShopItem.Farm.FarmType).PriceCents);
                    }

                    _farmSprite.color = Color.white;
                }
                else
                {
                    _priceText.gameObject.SetActive(false);
                    _lockIcon.gameObject.SetActive(true);
                    // The darkened, partly transparent tint marks the farm as locked.
                    _farmSprite.color = new Color(0.2f, 0.2f, 0.2f, 0.8f);
                }

                gameObject.SetActive(true);
            }
            else
            {
                // Resetting the children and the tint leaves the view in a neutral state for a
                // later non-null setup.
                gameObject.SetActive(false);
                _priceText.gameObject.SetActive(false);
                _lockIcon.gameObject.SetActive(false);
                _farmSprite.color = Color.white;
            }
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnClick(this, _farmShopItem);
        }

        /// <summary>
        /// The scene compares this by reference to find which slot holds a given item.
        /// </summary>
        public FarmShopItem FarmShopItem => _farmShopItem;

        public ShopSlot ShopSlot => _shopSlot;
    }
}
