/*
 * Renders one purchasable order and forwards its button press. Setup stores the order and the
 * callback, and Start adds one listener that reads them at click time. A reused row can therefore
 * be set up again without adding another listener.
 */
using UnityEngine;
using UnityEngine.UI;

using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.View;

namespace Branovia.BitcoinDealer.App.Office
{
	public class OfficeOrderListView : MonoBehaviour
	{
		[SerializeField]
		Image _farmIcon;
		[SerializeField]
		LocalizedText _titleText;
		[SerializeField]
		LocalizedText _descriptionText;
		[SerializeField]
		LocalizedText _countText;
		[SerializeField]
		LocalizedText _durationText;
		[SerializeField]
		LocalizedText _priceText;
		[SerializeField]
		Button _orderButton;

		OrderClickHandler _onOrderClicked;
		OfficeOrderData _orderData;

		void Start()
		{
			_orderButton.onClick.AddListener(() => _onOrderClicked(this, _orderData));
		}

		public void Setup(FarmSpritesContainer spritesContainer, OfficeOrderData orderData, OrderClickHandler onOrderClicked)
		{
			_orderData = orderData;
			_onOrderClicked = onOrderClicked;
			FarmTypeItem ftItem = FarmTypeItem.Items[orderData.FarmType];
			_farmIcon.sprite = spritesContainer.GetFarmSprite(ftItem.Type, FarmViewSide.Bot);
			_titleText.SetText(ftItem.NameKey);
			// Two localized strings joined by a space; the second gets the approximate hourly
			// mining amount for this farm type.
			_descriptionText.SetMultiText(" ", new Library.Collections.Tuple<string, object[]>("Farm_description", new object[0]), new Library.Collections.Tuple<string, object[]>("Farm_description_extraction_money", new object[] { InventoryUtils.GetApproximateMinePerHour(ftItem) }));
			_countText.SetExactText(orderData.Count.ToString());
			// Shows how long a package of this count would take to arrive.
			App.Common.TextUtils.SetupTextInterval(_durationText, OfficePackage.GetDuration(orderData.Count));
			_priceText.SetText("money_format", orderData.Price);
		}

		public delegate void OrderClickHandler(OfficeOrderListView view, OfficeOrderData orderData);
	}
}
