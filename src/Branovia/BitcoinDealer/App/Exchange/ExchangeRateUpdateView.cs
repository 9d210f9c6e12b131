/*
 * Fills one row of the rate-updates list from a RateChange, or hides every element of the row when
 * given null, so unused slots stay blank.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Exchange
{
	public class ExchangeRateUpdateView : MonoBehaviour
	{
		[SerializeField] private Image _currencyIcon;
		[SerializeField] private LocalizedText _rateText;
		[SerializeField] private GameObject _iconUp;
		[SerializeField] private GameObject _iconDown;

		public void Setup(CurrencySpritesContainer spritesContainer, RateChange rateChange)
		{
			// The list passes null for slots beyond the changes it has stored.
			if (rateChange != null)
			{
				_currencyIcon.gameObject.SetActive(true);
				_currencyIcon.sprite = spritesContainer.GetSmallCurrencySprite(rateChange.Currency);

				_rateText.gameObject.SetActive(true);
				_rateText.SetText("ExchangeLocation_update_format", rateChange.ChangeValue);

				// One arrow shows for a nonzero change, and a ChangeValue of 0 shows neither
				// arrow.
				_iconUp.gameObject.SetActive(rateChange.ChangeValue > 0);
				_iconDown.gameObject.SetActive(rateChange.ChangeValue < 0);
			}
			else
			{
				_currencyIcon.gameObject.SetActive(false);

				_rateText.gameObject.SetActive(false);

				_iconUp.gameObject.SetActive(false);
				_iconDown.gameObject.SetActive(false);
			}
		}
	}
}
