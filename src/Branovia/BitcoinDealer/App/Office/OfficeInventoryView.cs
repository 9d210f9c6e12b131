/*
 * Fills one inventory row with the farm type's icon and name, the owned, pending and total counts,
 * and what the total is worth at the item's price.
 */
using UnityEngine;
using UnityEngine.UI;

using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Common;
using Branovia.BitcoinDealer.Library.View;
using Branovia.BitcoinDealer.App.Farming;

namespace Branovia.BitcoinDealer.App.Office
{
	public class OfficeInventoryView : MonoBehaviour
	{
		[SerializeField]
		Image _farmIcon;
		[SerializeField]
		LocalizedText _titleText;
		[SerializeField]
		LocalizedText _countText;
		[SerializeField]
		LocalizedText _orderedCountText;
		[SerializeField]
		LocalizedText _summCountText;
		[SerializeField]
		LocalizedText _priceText;

		OfficeInventoryData _data;

		public void Setup(FarmSpritesContainer spritesContainer, OfficeInventoryData data)
		{
			_data = data;
			FarmTypeItem ftItem = FarmTypeItem.Items[data.FarmType];
			_farmIcon.sprite = spritesContainer.GetFarmSprite(ftItem.Type, FarmViewSide.Bot);
			_titleText.SetText(ftItem.NameKey);

			_countText.SetExactText(data.Count.ToString());
			_orderedCountText.SetExactText(data.OrderedCount.ToString());
			_summCountText.SetExactText((data.Count + data.OrderedCount).ToString());
			// The value covers owned and pending farms together: 4 owned plus 8 pending at a price
			// of 100 shows 1200 in money format.
			_priceText.SetText("money_format", (data.Count + data.OrderedCount) * ftItem.Price.Value);
		}
	}
}
