/*
 * Places a bet on one coin's rate. The player types the stake, picks the bet type (rise, fall or
 * an exact forecast, whose rate is typed too) and steps through the durations; the coefficient of
 * the choice and the prize for the stake are shown. Placing takes the stake from the cash and
 * stores a Bet with the coin's current real rate and the current time.
 */
using System;
using Branovia.BitcoinDealer.App.Common;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.Utils;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    public class BetDialog : Dialog
    {
        /// <summary>
        /// The durations the player steps through, one for each step of BetUtils.GetDurationCoefficient.
        /// </summary>
        private static readonly long[] Durations =
        {
            5 * TimeSpan.TicksPerMinute,
            10 * TimeSpan.TicksPerMinute,
            30 * TimeSpan.TicksPerMinute,
            TimeSpan.TicksPerHour,
            6 * TimeSpan.TicksPerHour,
            24 * TimeSpan.TicksPerHour
        };

        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private LocalizedText _rateText;
        [SerializeField] private KeyboardChooseCountView _betValueView;
        [SerializeField] private KeyboardChooseCountView _forecastView;
        [SerializeField] private Button _riseButton;
        [SerializeField] private Button _fallButton;
        [SerializeField] private Button _exactForecastButton;
        [SerializeField] private Button _durationButton;
        [SerializeField] private LocalizedText _durationText;
        [SerializeField] private LocalizedText _coefficientText;
        [SerializeField] private Button _acceptButton;

        private Currency _currency;
        private BetType _betType;
        private int _durationIndex;

        protected override void Start()
        {
            base.Start();
            _riseButton.onClick.AddListener(() => SetBetType(BetType.Rise));
            _fallButton.onClick.AddListener(() => SetBetType(BetType.Fall));
            _exactForecastButton.onClick.AddListener(() => SetBetType(BetType.ExactForecast));
            _durationButton.onClick.AddListener(() =>
            {
                _durationIndex = (_durationIndex + 1) % Durations.Length;
                UpdateChoice();
            });
            _acceptButton.onClick.AddListener(PlaceBet);
        }

        public void Setup(Currency currency)
        {
            _currency = currency;
            _titleText.SetText(CurrencyItem.Items[currency].NameKey);
            _rateText.SetText("BookmakerScene_current_rate_format", BitcoinStaticContainer.GameOptions.GetCurrentRealRate(currency));

            _betValueView.CountTextKey = "money_format";
            _betValueView.ResultTextKey = "money_format";
            _forecastView.CountTextKey = "money_format";
            _forecastView.Setup(1, 0, long.MaxValue, null);

            SetBetType(BetType.Rise);
        }

        private void SetBetType(BetType betType)
        {
            _betType = betType;
            // The chosen type's button is the one that cannot be pressed.
            _riseButton.interactable = betType != BetType.Rise;
            _fallButton.interactable = betType != BetType.Fall;
            _exactForecastButton.interactable = betType != BetType.ExactForecast;
            _forecastView.gameObject.SetActive(betType == BetType.ExactForecast);
            UpdateChoice();
        }

        private void UpdateChoice()
        {
            TextUtils.SetupTextInterval(_durationText, Durations[_durationIndex]);
            _coefficientText.SetText("BetDialog_coefficient_format", GetCoefficient());
            // The stake is not limited by the cash here, so placing can refuse a stake above it; the
            // result shown is the prize the stake wins with the chosen coefficient.
            _betValueView.Setup(1, 0, long.MaxValue, (rate, count) => MathA.Round(count * GetCoefficient()));
        }

        private double GetCoefficient()
        {
            return BetUtils.GetCoefficient(_betType, Durations[_durationIndex]);
        }

        private void PlaceBet()
        {
            var betValue = _betValueView.Count;
            if (betValue == 0)
            {
                return;
            }

            if (betValue > CurrencyUtils.GetMoneyCount())
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
                return;
            }

            CurrencyUtils.AddMoneyCount(-betValue);

            var bet = new Bet();
            bet.BetType = _betType;
            bet.Currency = _currency;
            bet.Duration = Durations[_durationIndex];
            bet.SetBetValue(betValue);
            bet.SetStartTime(DateTime.UtcNow.Ticks);
            bet.SetStartRate(BitcoinStaticContainer.GameOptions.GetCurrentRealRate(_currency));
            if (_betType == BetType.ExactForecast)
            {
                bet.SetExactForecast(_forecastView.Count);
            }
            BetUtils.AddBet(bet);

            StaticContainer.SoundPlayer.PlaySound("18_money_spend");
            Messenger.Broadcast("MessengerKeys_money_count_changed");
            Hide();
        }
    }
}
