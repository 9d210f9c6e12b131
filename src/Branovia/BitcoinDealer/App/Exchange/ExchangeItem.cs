/*
 * Displays one currency's buy and sell rates in dollars. Each rate is colored against the current
 * real rate, with an up or down arrow for the change from the previous rate. The row redraws on
 * the currency-rates-changed message while enabled and once at Start. Its button opens the
 * exchange dialog for this currency through the scene's ExchangeLocation.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;

namespace Branovia.BitcoinDealer.App.Exchange
{
    public class ExchangeItem : MonoBehaviour
    {
        [SerializeField]
        private Currency _currency;
        [SerializeField]
        private LocalizedText _buyRateText;
        [SerializeField]
        private GameObject _buyIconUp;
        [SerializeField]
        private GameObject _buyIconDown;
        [SerializeField]
        private LocalizedText _sellRateText;
        [SerializeField]
        private GameObject _sellIconUp;
        [SerializeField]
        private GameObject _sellIconDown;
        [SerializeField]
        private Button _button;

        private string _dollarFormatKey;
        
        private void Awake()
        {
            _dollarFormatKey = CurrencyItem.Items[Currency.Dollar].FormatKey;
        }

        private void OnEnable()
        {
            // Paired with the removal in OnDisable so only enabled rows react to the message.
            Messenger.AddListener("MessengerKeys_currency_rates_changed", UpdateRates);
        }
        
        private void Start()
        {
            _button.onClick.AddListener(() =>
            {
                // ExchangeLocation is looked up at click time rather than cached.
                FindObjectOfType<ExchangeLocation>().OpenCurrencyExchangeDialog(_currency);
            });
            // Draws the initial values, since no message may arrive before the first rate change.
            UpdateRates();
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessengerKeys_currency_rates_changed", UpdateRates);
        }

        private void UpdateRates()
        {
            long currentRate = BitcoinStaticContainer.GameOptions.GetCurrentRealRate(_currency);
            long prevBuy = BitcoinStaticContainer.GameOptions.GetPrevBuyRate(_currency);
            long currentBuy = BitcoinStaticContainer.GameOptions.GetCurrentBuyRate(_currency);
            _buyRateText.GetComponent<Text>().color = ExchangeUtils.GetBuyTextColor(currentRate, currentBuy);
            _buyRateText.SetText(_dollarFormatKey, currentBuy);
            // Equal previous and current rates hide both arrows; e.g. previous 100 and current 120
            // shows only the up arrow.
            _buyIconUp.gameObject.SetActive(prevBuy < currentBuy);
            _buyIconDown.gameObject.SetActive(prevBuy > currentBuy);

            long prevSell = BitcoinStaticContainer.GameOptions.GetPrevSellRate(_currency);
            long currentSell = BitcoinStaticContainer.GameOptions.GetCurrentSellRate(_currency);
            _sellRateText.GetComponent<Text>().color = ExchangeUtils.GetSellTextColor(currentRate, currentSell);
            _sellRateText.SetText(_dollarFormatKey, currentSell);
            _sellIconUp.gameObject.SetActive(prevSell < currentSell);
            _sellIconDown.gameObject.SetActive(prevSell > currentSell);
        }
    }
}
