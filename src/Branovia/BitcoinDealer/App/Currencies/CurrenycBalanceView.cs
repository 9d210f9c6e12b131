/*
 * Shows the stored count of one inspector-chosen currency in a LocalizedText, using that
 * currency's format key. It refreshes whenever the currency-count-changed message arrives while
 * the view is enabled.
 */
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Currencies
{
    [RequireComponent(typeof(LocalizedText))]
    public class CurrenycBalanceView : MonoBehaviour
    {
        [SerializeField]
        private Currency _currency;

        private CurrencyItem _currencyItem;

        public Currency Currency => _currency;

        private void Awake()
        {
            _currencyItem = CurrencyItem.Items[_currency];
        }

        private void OnEnable()
        {
            // Subscribing here and removing in OnDisable keeps disabled views off the message.
            Messenger.AddListener("MessengerKeys_currency_count_changed", UpdateCount);
        }

        private void Start()
        {
            // Fills in the initial value, since the message only fires on later changes.
            UpdateCount();
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessengerKeys_currency_count_changed", UpdateCount);
        }

        public void UpdateCount()
        {
            GetComponent<LocalizedText>().SetText(_currencyItem.FormatKey, CurrencyUtils.GetCurrencyCount(_currency));
        }
    }
}
