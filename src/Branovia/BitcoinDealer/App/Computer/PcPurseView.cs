/*
 * Fills in one purse row for a currency: its small icon, its localized name, the player's count of
 * it, and the current buy and sell rates from the game options. Every value is read once in Setup,
 * so the row shows them as they were at that call.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcPurseView : MonoBehaviour
	{
		[SerializeField] private Image _currencyIcon;
		
		[SerializeField] private LocalizedText _currencyNameText;
		[SerializeField] private LocalizedText _buyRateText;
		[SerializeField] private LocalizedText _sellRateText;
		
		[SerializeField] private Text _counText;
		
		
		private Currency _currency;

		public void Setup(CurrencySpritesContainer spritesContainer, Currency currency)
		{
			_currency = currency;

			_currencyIcon.sprite = spritesContainer.GetSmallCurrencySprite(currency);
			
			_currencyNameText.SetText(CurrencyItem.Items[currency].NameKey);

			_counText.text = CurrencyUtils.GetCurrencyCount(currency).ToString();
			
			_buyRateText.SetText("PursePcDialog_buy_rate", BitcoinStaticContainer.GameOptions.GetCurrentBuyRate(_currency));
			_sellRateText.SetText("PursePcDialog_sell_rate", BitcoinStaticContainer.GameOptions.GetCurrentSellRate(_currency));
		}
	}
}
