/*
 * Drives the exchange screen. While the screen is enabled, a coroutine shows the local clock as
 * HH:mm and dd/MM once per second, and the bank button opens the bank dialog.
 * OpenCurrencyExchangeDialog passes the current buy and sell rates to the count dialog. When that
 * dialog reports a choice, CompleteExchange buys or sells through the bank, plays a sound and
 * broadcasts bank-money and currency-count changes so listeners refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Exchange
{
	public class ExchangeLocation : MonoBehaviour
	{
		private const string TimeFormat = "HH:mm";
		private const string DateFormat = "dd/MM";
		
		[SerializeField] private Text _timeText;
		[SerializeField] private Text _dateText;
		[SerializeField] private Button _bankButton;

		private void OnEnable()
		{
			// The coroutine starts here and StopAllCoroutines ends it in OnDisable, so each
			// re-enable starts exactly one new clock loop.
			StartCoroutine(UpdateTime());
		}

		private void Start()
		{
			_bankButton.onClick.AddListener(() =>
			{
				FindObjectOfType<BitcoinDialogContainer>().ShowExchangeBankDialog();
			});
		}

		private void OnDisable()
		{
			StopAllCoroutines();
		}

		private IEnumerator<WaitForSeconds> UpdateTime()
		{
			// The loop has no exit of its own; it ends only when OnDisable stops the coroutines.
			while (true)
			{
				var nowDate = DateTime.Now;

				_timeText.text = nowDate.ToString(TimeFormat);
				_dateText.text = nowDate.ToString(DateFormat);

				yield return new WaitForSeconds(1);
			}
		}

		public void OpenCurrencyExchangeDialog(Currency currency)
		{
			var buyRate = BitcoinStaticContainer.GameOptions.GetCurrentBuyRate(currency);
			var sellRate = BitcoinStaticContainer.GameOptions.GetCurrentSellRate(currency);
			
			FindObjectOfType<BitcoinDialogContainer>().ShowExchangeCountDialog(currency , buyRate , sellRate, CompleteExchange);
		}

		private void CompleteExchange(ExchangeCountDialog.Type type, Currency currency, long rate, long count)
		{
			switch (type)
			{
				case ExchangeCountDialog.Type.Sell:
					CurrencyUtils.SellCurrencyByBank(currency , rate, count);
					StaticContainer.SoundPlayer.PlaySound("19_money_get", 1f);
					break;
				
				case ExchangeCountDialog.Type.Buy:
					CurrencyUtils.BuyCurrencyByBank(currency, rate, count);
					StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1f);
					break;
			}

			// This runs after the switch whatever the type, even one with no case, so both counts
			// are broadcast even when no exchange was made.
			OnExchangeCompleted(currency);
		}

		private void OnExchangeCompleted(Currency currency)
		{
			Messenger.Broadcast("MessengerKeys_bank_money_count_changed");
			Messenger.Broadcast("MessengerKeys_currency_count_changed");
		}
	}
}
