/*
 * Renders one mail order row from its OrderData: the farm icon, the name with the low duration
 * text, the approximate mining income and the order price. When the order button is clicked, it
 * passes the row and its data to the handler given in Setup.
 */
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.View;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcPostOrderListView : MonoBehaviour
	{
		public delegate void OrderClickHandler(PcPostOrderListView view, OrderData orderData);
		
		[SerializeField] private Image _farmIcon;

		[SerializeField] private LocalizedText _titleText;
		[SerializeField] private LocalizedText _descriptionText;
		[SerializeField] private LocalizedText _priceText;

		[SerializeField] private Button _orderButton;

		private OrderClickHandler _onOrderClicked;
		
		private OrderData _orderData;

		private void Start()
		{
			_orderButton.onClick.AddListener(() =>
			{
				// Setup must have run before a click, since the stored handler is called directly.
				_onOrderClicked(this, _orderData);
			});
		}
		
		public void Setup(FarmSpritesContainer spritesContainer, OrderData orderData, OrderClickHandler onOrderClicked)
		{
			_orderData = orderData;
			_onOrderClicked = onOrderClicked;
			
			FarmTypeItem farmTypeItem = FarmTypeItem.Items[orderData.FarmType];
			
			_farmIcon.sprite = spritesContainer.GetFarmSprite(farmTypeItem.Type, FarmViewSide.Bot);
		
			// Order rows use the low duration text in every case, while flea market rows choose it
			// by the farm's duration.
			_titleText.SetMultiText("\n", farmTypeItem.NameKey, "Farm_description_low_duration_text");
		
			_descriptionText.SetMultiText(" ",
				new Tuple<string, object[]>("Farm_description", new object[0]),
				new Tuple<string, object[]>("Farm_description_extraction_money", new object[] { Inventory.InventoryUtils.GetApproximateMinePerHour(farmTypeItem) }));
		
			_priceText.SetText("money_format", orderData.Price);
		}
	}
}
