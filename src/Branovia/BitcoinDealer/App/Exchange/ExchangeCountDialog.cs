/*
 * Shows a buy-or-sell dialog for one currency. Two count views, one priced at the buy rate and one
 * at the sell rate, share a single on-screen keyboard, and two labels preview the player's
 * currency and dollar balances after the trade. Callers run SetupExchangeDialog with the currency
 * and both rates, set a handler with SetApplyHandler, then Show. Pressing accept passes the
 * selected direction, currency, rate and count to the handler once and hides the dialog; the
 * dialog itself changes no balances.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;

namespace Branovia.BitcoinDealer.App.Exchange
{
    public class ExchangeCountDialog : Dialog
    {
        [SerializeField]
        private Image _titleCurrencyIcon;
        [SerializeField]
        private LocalizedText _titleCurrencyText;
        [SerializeField]
        private Button _buyViewButton;
        [SerializeField]
        private Button _sellViewButton;
        [SerializeField]
        private KeyboardChooseCountView _buyCountView;
        [SerializeField]
        private KeyboardChooseCountView _sellCountView;    
        [SerializeField]
        private Keyboard _keyboard;
        [SerializeField]
        private LocalizedText _currencyUpdatedValueText;
        [SerializeField]
        private LocalizedText _moneyUpdatedValueText;
        [SerializeField]
        private Image _currencyImage;
        [SerializeField]
        private Button _acceptButton;
        [SerializeField]
        private Button _cancelButton;

        /// <summary>
        /// Once SetSelectedType has run, this always matches _selectedType; accept reads the rate
        /// and count from it.
        /// </summary>
        private KeyboardChooseCountView _selectedCountView;
        private Type _selectedType;
        private ApplyHandler _onApply;
        /// <summary>
        /// Set by Show and cleared by Hide and by the first accept, so repeated accept clicks apply
        /// only once.
        /// </summary>
        private bool _active;
        private Currency _currency;
        private string _dollarFormat;
        private string _currencyFormat;

        /// <summary>
        /// Rates and results are dollar amounts in both views, so their format keys are set once
        /// here; the count format depends on the currency and is set in SetupExchangeDialog.
        /// </summary>
        private void Awake()
        {
            _dollarFormat = CurrencyItem.Items[Currency.Dollar].FormatKey;
            _sellCountView.RateTextKey = _dollarFormat;
            _sellCountView.ResultTextKey = _dollarFormat;
            _buyCountView.RateTextKey = _dollarFormat;
            _buyCountView.ResultTextKey = _dollarFormat;
        }

        protected override void Start()
        {
            base.Start();
            _sellViewButton.onClick.AddListener(() => { SetSelectedType(Type.Sell); });
            _buyViewButton.onClick.AddListener(() => { SetSelectedType(Type.Buy); });
            _sellCountView.OnCountChanged += OnCountChanged;
            _buyCountView.OnCountChanged += OnCountChanged;
            // _onApply is called directly, so SetApplyHandler must have run before the player can
            // press accept.
            _acceptButton.onClick.AddListener(() =>
            {
                if (_active)
                {
                    _active = false;
                    _onApply(_selectedType, _currency, _selectedCountView.Rate, _selectedCountView.Count);
                    Hide();
                }
            });
            _cancelButton.onClick.AddListener(Hide);
        }

        public void SetupExchangeDialog(Currency currency, long buyRate, long sellRate)
        {
            _currency = currency;
            CurrencyItem item = CurrencyItem.Items [_currency];
            _currencyFormat = item.FormatKey;
            Sprite currencySprite = FindObjectOfType<CurrencySpritesContainer>().GetSmallCurrencySprite(currency);
            _titleCurrencyIcon.sprite = currencySprite;
            _titleCurrencyText.SetText(item.NameKey);
            _currencyImage.sprite = currencySprite;
                
            // The buy view's limit is the currency amount the bank money buys at buyRate, and its
            // converter prices a count at buyRate. The sell view uses the held amount and
            // sellRate. Both converters capture the rates passed in, so new rates need another
            // setup call.
            _buyCountView.Setup(buyRate, 0, CurrencyUtils.GetCurrencyForMoney(currency, buyRate, CurrencyUtils.GetBankMoneyCount()), (r, count) => { return CurrencyUtils.GetMoneyForCurrency(_currency, buyRate, count); });
            _buyCountView.CountTextKey = _currencyFormat;
            _sellCountView.Setup(sellRate, 0, CurrencyUtils.GetCurrencyCount(_currency), (r, count) => { return CurrencyUtils.GetMoneyForCurrency(_currency, sellRate, count); });
            _sellCountView.CountTextKey = _currencyFormat;
            // Every setup starts in buy mode, which also refreshes the preview labels.
            SetSelectedType(Type.Buy);
        }

        private void SetSelectedType(Type type)
        {
            _selectedType = type;
            // Only the selected view gets the keyboard, so key presses edit just one count; the
            // other view's keyboard is cleared.
            if (_selectedType == Type.Sell)
            {
                _selectedCountView = _sellCountView;
                _sellCountView.Keyboard = _keyboard;
                _buyCountView.Keyboard = null;
            }
            else if (_selectedType == Type.Buy)
            {
                _selectedCountView = _buyCountView;
                _sellCountView.Keyboard = null;
                _buyCountView.Keyboard = _keyboard;
            }
            _selectedCountView.GetComponent<RectTransform>().SetAsLastSibling();
            OnCountChanged(_selectedCountView.Count, _selectedCountView.Rate);
        }

        public ExchangeCountDialog SetApplyHandler(ApplyHandler onApply)
        {
            _onApply = onApply;
            return this;
        }

        public override void Show(RectTransform parentTransform)
        {
            base.Show(parentTransform);
            _active = true;
        }

        public override void Hide()
        {
            _active = false;
            base.Hide();
        }

        protected void OnCountChanged(long count, long rate)
        {
            // Both views feed this handler, but the preview follows _selectedType. Example:
            // holding 5 units and entering 2 shows 3 when selling and 7 when buying, while the
            // dollar label adds or subtracts the money for 2 units at the given rate.
            switch (_selectedType)
            {
                case Type.Sell:
                    _currencyUpdatedValueText.SetText(_currencyFormat, CurrencyUtils.GetCurrencyCount(_currency) - count);
                    _moneyUpdatedValueText.SetText(_dollarFormat, CurrencyUtils.GetBankMoneyCount() + CurrencyUtils.GetMoneyForCurrency(_currency, rate, count));
                    break;
                case Type.Buy:
                    _currencyUpdatedValueText.SetText(_currencyFormat, CurrencyUtils.GetCurrencyCount(_currency) + count);
                    _moneyUpdatedValueText.SetText(_dollarFormat, CurrencyUtils.GetBankMoneyCount() - CurrencyUtils.GetMoneyForCurrency(_currency, rate, count));
                    break;
            }
        }
        
        /// <summary>
        /// Inside this class, Type means this enum rather than System.Type.
        /// </summary>
        public enum Type
        {
            Sell,
            Buy
        }
        
        /// <summary>
        /// rate is the rate of the chosen view, buy or sell; count is in units of the currency.
        /// </summary>
        public delegate void ApplyHandler(Type type, Currency currency, long rate, long count);
    }
}
