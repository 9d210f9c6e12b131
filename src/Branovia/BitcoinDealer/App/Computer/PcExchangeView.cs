/*
 * Renders one cryptocurrency row of the exchange list: icon, name, amount held, and buy and sell
 * rates with trend arrows and colored text. Setup stores the currency and the callback and draws
 * everything once. While the row is enabled, UpdateRates also reruns on each currency rates
 * message. The buy and sell buttons pass the row's two rate objects to the callback, so the rates
 * used for trading are the adjusted ones this row shows.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Exchange;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
    using Library;

    public class PcExchangeView : MonoBehaviour
    {
        /// <summary>
        /// Implemented by the dialog that owns the list; each press passes the row, its currency
        /// and the rate shown on the pressed button.
        /// </summary>
        public interface ICallback
        {
            void SellCurrency(PcExchangeView view, Currency currency, ObusfactedLong rate);
            void BuyCurrency(PcExchangeView view, Currency currency, ObusfactedLong rate);
        }

        [SerializeField]
        private Image _currencyIcon = null;
        [SerializeField]
        private LocalizedText _currencyNameText = null;
        [SerializeField]
        private LocalizedText _currencyCountText = null;
        [SerializeField]
        private LocalizedText _buyRateText = null;
        [SerializeField]
        private GameObject _buyIconUp = null;
        [SerializeField]
        private GameObject _buyIconDown = null;
        [SerializeField]
        private Button _buyButton = null;
        [SerializeField]
        private LocalizedText _sellRateText = null;
        [SerializeField]
        private GameObject _sellIconUp = null;
        [SerializeField]
        private GameObject _sellIconDown = null;
        [SerializeField]
        private Button _sellButton = null;

        private ICallback _callback;
        private Currency _currency = Currency.Dollar;
        private CurrencyItem _currencyItem;
        /// <summary>
        /// Created in Awake, before any Setup or message can call UpdateRates, which writes only
        /// their Value.
        /// </summary>
        private ObusfactedLong _sellRate;
        private ObusfactedLong _buyRate;

        private void Awake()
        {
            _sellRate = new ObusfactedLong();
            _buyRate = new ObusfactedLong();
        }

        private void OnEnable()
        {
            // Paired with RemoveListener in OnDisable, so a disabled row gets no rate updates.
            Messenger.AddListener("MessengerKeys_currency_rates_changed", UpdateRates);
        }

        private void Start()
        {
            _sellButton.onClick.AddListener(() => _callback.SellCurrency(this, _currency, _sellRate));
            _buyButton.onClick.AddListener(() => _callback.BuyCurrency(this, _currency, _buyRate));
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessengerKeys_currency_rates_changed", UpdateRates);
        }

        public void Setup(CurrencySpritesContainer spritesContainer, Currency currency, ICallback callback)
        {
            _callback = callback;
            _currency = currency;
            _currencyItem = CurrencyItem.Items[currency];
            _currencyIcon.sprite = spritesContainer.GetSmallCurrencySprite(currency);
            _currencyNameText.SetText(CurrencyItem.Items[currency].NameKey);
            // The held amount is drawn only here, so it changes only when Setup runs again for
            // this row.
            _currencyCountText.SetText(_currencyItem.FormatKey, CurrencyUtils.GetCurrencyCount(currency));
            UpdateRates();
        }

        private void UpdateRates()
        {
            // Dollar is the default before Setup, so a rate message that arrives earlier changes
            // nothing.
            if (_currency == Currency.Dollar)
            {
                return;
            }

            // buy
            var realRate = BitcoinStaticContainer.GameOptions.GetCurrentRealRate(_currency);
            var oldBuyRate = BitcoinStaticContainer.GameOptions.GetPrevBuyRate(_currency);
            var currentBuyRate = BitcoinStaticContainer.GameOptions.GetCurrentBuyRate(_currency);
            _buyRateText.GetComponent<Text>().color = ExchangeUtils.GetBuyTextColor(realRate, currentBuyRate);
            // The shown buy rate is the current buy rate plus 1 percent, cast to long; a current
            // rate of 1000 shows 1010.
            _buyRate.Value = (long)(currentBuyRate * 1.01);
            _buyRateText.SetText("money_format", _buyRate.Value);
            // Up shows when the previous rate was lower, down when it was higher, and neither when
            // they are equal.
            _buyIconUp.gameObject.SetActive(oldBuyRate < currentBuyRate);
            _buyIconDown.gameObject.SetActive(oldBuyRate > currentBuyRate);

            // sell
            var oldSellRate = BitcoinStaticContainer.GameOptions.GetPrevSellRate(_currency);
            var currentSellRate = BitcoinStaticContainer.GameOptions.GetCurrentSellRate(_currency);
            _sellRateText.GetComponent<Text>().color = ExchangeUtils.GetSellTextColor(realRate, currentSellRate);
            // The sell rate is lowered by 1 percent in the same way, so a current rate of 1000
            // shows 990.
            _sellRate.Value = (long)(currentSellRate * 0.99);
            _sellRateText.SetText("money_format", _sellRate.Value);
            _sellIconUp.gameObject.SetActive(oldSellRate < currentSellRate);
            _sellIconDown.gameObject.SetActive(oldSellRate > currentSellRate);
        }
    }
}
