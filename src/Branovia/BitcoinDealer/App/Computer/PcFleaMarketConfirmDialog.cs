/*
 * Shows a confirmation dialog for putting an inventory farm up on the flea market. Setup stores
 * the farm and a yes callback, then fills in the icon, title, description and start price from
 * that farm. Start wires the buttons: Yes runs the stored callback and then hides the dialog, and
 * No only hides it. Setup must run before Yes is pressed, because the Yes listener calls the
 * stored delegate directly.
 */
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.FleaMarket;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcFleaMarketConfirmDialog : Dialog
	{
		public delegate void YesClickHandler();

		[SerializeField] private Image _farmIcon;
	
		[SerializeField] private LocalizedText _titleText;
		[SerializeField] private LocalizedText _descriptionText;
		[SerializeField] private LocalizedText _priceText;

		[SerializeField] private Button _yesButton;
		[SerializeField] private Button _noButton;

		private YesClickHandler _onYesClicked;

		private InventoryFarm _farm;

		protected override void Start()
		{
			base.Start();
			
			_yesButton.onClick.AddListener(() =>
			{
				_onYesClicked();
				Hide();
			});
			
			_noButton.onClick.AddListener(Hide);
		}

		public void Setup(FarmSpritesContainer spritesContainer, InventoryFarm farm, YesClickHandler onYesClicked)
		{
			_farm = farm;
			_onYesClicked = onYesClicked;

			FarmType farmTypeEnum = _farm.GetFarmType();
			FarmTypeItem farmTypeItem = FarmTypeItem.Items[farmTypeEnum];
			
			_farmIcon.sprite = spritesContainer.GetFarmSprite(farmTypeEnum, FarmViewSide.Bot);
			
			// The farm's name key comes first, then a newline, then a text chosen by whether the
			// farm has normal or low duration.
			if (_farm.IsNormalDuration())
			{
				_titleText.SetMultiText("\n", farmTypeItem.NameKey, "Farm_description_normal_duration_text");
			}
			else
			{
				_titleText.SetMultiText("\n", farmTypeItem.NameKey, "Farm_description_low_duration_text");
			}
			
			_descriptionText.SetMultiText(" ",
				new Library.Collections.Tuple<string, object[]>("Farm_description", new object[0]),
				new Library.Collections.Tuple<string, object[]>("Farm_description_extraction_money", new object[] { Inventory.InventoryUtils.GetApproximateMinePerHour(farmTypeItem) }));
			
			// This is the same start price that PcFleaMarketDialog.OnYesClicked stores as the new
			// product's first price.
			_priceText.SetText("money_format", FleaMarketUtils.GetStartPrice(farm));
		}
	}
}
