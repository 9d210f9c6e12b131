/*
 * Asks how much of a cryptocurrency to sell from or buy into the bank account, building on
 * ChooseCountDialog. SetupExchangeDialog has to run before counts change: it stores the currency
 * and side and sets the count view's format keys. It also sets the range and the delegate that
 * converts a count to dollars through CurrencyUtils.GetMoneyForCurrency. Each later count change
 * calls OnCountChanged, which previews the currency holding and bank balance the trade would
 * leave.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
    public class PcExchangeCountDialog : ChooseCountDialog
    {
        [SerializeField]
        private LocalizedText _titleText = null;
        [SerializeField]
        private LocalizedText _currencyUpdatedValueText = null;
        [SerializeField]
        private LocalizedText _moneyUpdatedValueText = null;
        [SerializeField]
        private Image _currencyImage = null;

        /// <summary>
        /// Defaults until SetupExchangeDialog replaces them.
        /// </summary>
        private Currency _currency = Currency.Dollar;
        private Type _type = Type.Sell;
        private string _dollarFormatKey;
        private string _currencyFormatKey;

        public void SetupExchangeDialog(Currency currency, Type type, long rate)
        {
            Debug.Log("[PcExchangeCountDialog] SetupExchangeDialog: " + currency + "; " + type + "; " + rate + ";");
            _currency = currency;
            _type = type;

            _dollarFormatKey = CurrencyItem.Items[Currency.Dollar].FormatKey;
            _currencyFormatKey = CurrencyItem.Items[_currency].FormatKey;

            // Rate and result are shown in dollars, the count in the chosen currency.
            CountView.RateTextKey = _dollarFormatKey;
            CountView.CountTextKey = _currencyFormatKey;
            CountView.ResultTextKey = _dollarFormatKey;

            switch (_type)
            {
                case Type.Sell:
                    {
                        // Selling is bounded by the amount of the currency held.
                        Setup(rate, 0, CurrencyUtils.GetCurrencyCount(currency), delegate (long r, long count)
                        {
                            return CurrencyUtils.GetMoneyForCurrency(_currency, rate, count);
                        });
                        _titleText.SetText("ExchangePcConfirmDialog_sell_title");
                    }
                    break;

                case Type.Buy:
                    {
                        // Buying is bounded by how much currency the bank balance covers at this
                        // rate. In both delegates the dollar value is computed with the rate
                        // parameter of SetupExchangeDialog.
                        Setup(rate, 0, CurrencyUtils.GetCurrencyForMoney(currency, rate, CurrencyUtils.GetBankMoneyCount()), delegate (long r, long count)
                        {
                            return CurrencyUtils.GetMoneyForCurrency(_currency, rate, count);
                        });
                        _titleText.SetText("ExchangePcConfirmDialog_buy_title");
                    }
                    break;
            }

            _currencyImage.sprite = FindObjectOfType<CurrencySpritesContainer>().GetSmallCurrencySprite(currency);
        }

        protected override void OnCountChanged(long count, long rate)
        {
            // The base handling runs first; the lines below then fill in the two preview labels.
            base.OnCountChanged(count, rate);
            Debug.Log("[PcExchangeCountDialog] OnCountChanged: " + _type + "; " + count + "; " + rate + ";");

            switch (_type)
            {
                case Type.Sell:
                    {
                        // Selling lowers the holding by the count and raises the bank balance by
                        // its dollar value.
                        _currencyUpdatedValueText.SetText(_currencyFormatKey, CurrencyUtils.GetCurrencyCount(_currency) - count);
                        _moneyUpdatedValueText.SetText(_dollarFormatKey, CurrencyUtils.GetBankMoneyCount() + CurrencyUtils.GetMoneyForCurrency(_currency, rate, count));
                    }
                    break;

                case Type.Buy:
                    {
                        // Buying is the mirror case: the holding rises by the count and the bank
                        // balance falls by its dollar value.
                        _currencyUpdatedValueText.SetText(_currencyFormatKey, CurrencyUtils.GetCurrencyCount(_currency) + count);
                        _moneyUpdatedValueText.SetText(_dollarFormatKey, CurrencyUtils.GetBankMoneyCount() - CurrencyUtils.GetMoneyForCurrency(_currency, rate, count));
                    }
                    break;
            }
        }

        public enum Type
        {
            Sell,
            Buy,
        }
    }
}
