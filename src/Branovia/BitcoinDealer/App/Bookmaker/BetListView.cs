/*
 * One row of the bet list: the coin, the bet type, the stake and the start rate; while the bet
 * runs, the time left, then the rate at its end and whether it won (with the prize) or lost, or
 * that it waits for the rate. The end of the countdown is passed on to the list.
 */
using System;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    public class BetListView : MonoBehaviour
    {
        public delegate void TimeOverHandler(Bet bet);

        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private LocalizedText _typeText;
        [SerializeField] private LocalizedText _betValueText;
        [SerializeField] private LocalizedText _startRateText;
        [SerializeField] private LocalizedText _resultRateText;
        [SerializeField] private LocalizedText _resultText;
        [SerializeField] private CountdownTimer _timer;

        private Bet _bet;
        private TimeOverHandler _onTimeOver;

        private void Awake()
        {
            _timer.OnCountdownEnd += () => _onTimeOver(_bet);
        }

        public void Setup(Bet bet, long prize, bool failed, TimeOverHandler onTimeOver)
        {
            _bet = bet;
            _onTimeOver = onTimeOver;

            _titleText.SetText(CurrencyItem.Items[bet.Currency].NameKey);
            switch (bet.BetType)
            {
                case BetType.Rise:
                    _typeText.SetText("BetListView_type_rise");
                    break;
                case BetType.Fall:
                    _typeText.SetText("BetListView_type_fall");
                    break;
                default:
                    _typeText.SetText("BetListView_type_exact_forecast", bet.GetExactForecast());
                    break;
            }
            _betValueText.SetText("money_format", bet.GetBetValue());
            _startRateText.SetText("money_format", bet.GetStartRate());

            var result = bet.GetResult();
            var running = bet.GetStartTime() + bet.Duration > DateTime.UtcNow.Ticks;
            _timer.gameObject.SetActive(running);
            _resultText.gameObject.SetActive(!running);
            _resultRateText.gameObject.SetActive(result != BetResult.None);
            if (running)
            {
                _timer.StartCountdown(bet.GetStartTime(), bet.Duration);
                return;
            }

            _timer.StopCountdown();
            if (result != BetResult.None)
            {
                _resultRateText.SetText("money_format", bet.ResultRate);
            }

            if (result == BetResult.Win)
            {
                _resultText.SetText("BetListView_win_format", prize);
            }
            else if (result == BetResult.Loose)
            {
                _resultText.SetText("BetListView_loose");
            }
            else
            {
                _resultText.SetText(failed ? "BetListView_no_connection" : "BetListView_loading");
            }
        }
    }
}
