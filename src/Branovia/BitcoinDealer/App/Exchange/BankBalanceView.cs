/*
 * Shows the bank money balance in a CounterText, formatted with the Dollar format text. The first
 * value is set directly, and later bank-balance-changed messages update it with animation.
 */
using UnityEngine;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.App.Currencies;

namespace Branovia.BitcoinDealer.App.Exchange
{
    [RequireComponent(typeof(CounterText))]
    public class BankBalanceView : MonoBehaviour
    {
        private CurrencyItem _currencyItem;

        private void Awake()
        {
            _currencyItem = CurrencyItem.Items[Currency.Dollar];
            // The format text is fetched once here, before any value is shown.
            GetComponent<CounterText>().Format = StaticContainer.LocaleHelper.GetText(_currencyItem.FormatKey);
        }

        private void OnEnable()
        {
            Messenger.AddListener("MessengerKeys_bank_money_count_changed", UpdateCountAnimated);
        }

        private void Start()
        {
            // Not animated, so the counter opens at the real balance instead of counting up to it.
            UpdateCount(false);
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessengerKeys_bank_money_count_changed", UpdateCountAnimated);
        }

        private void UpdateCountAnimated()
        {
            UpdateCount(true);
        }

        public void UpdateCount(bool animated)
        {
            // Reads the balance at call time rather than taking it from the message, so any caller
            // gets the current stored value.
            GetComponent<CounterText>().SetRealValue(CurrencyUtils.GetBankMoneyCount(), animated);
        }
    }
}
