/*
 * Draws one row of rate history: the rate, the size of the change, an up or down icon, and how
 * long ago the change happened. Setup binds a RateChange, or null for an empty slot. A repeating
 * invoke started in Start then rewrites the "ago" text once per second.
 */
using System;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Exchange;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    public class BookmakerRateUpdateView : MonoBehaviour
    {
        [SerializeField] private LocalizedText _timeText;
        [SerializeField] private LocalizedText _rateText;
        [SerializeField] private LocalizedText _changeText;
        [SerializeField] private GameObject _iconUp;
        [SerializeField] private GameObject _iconDown;
        
        private DataSaving.RateChange _rateChange;
        private float _updateTimer;

        private void Start()
        {
            // The random first delay of 0 to 1 s spreads the rows' updates over different frames.
            // The method is found by its name string, so renaming UpdateTimeAgo would stop the
            // updates without a compile error.
            InvokeRepeating("UpdateTimeAgo", UnityEngine.Random.Range(0f, 1f), 1f);
        }

        public void Setup(DataSaving.RateChange rateChange)
        {
            _rateChange = rateChange;
            if (rateChange != null)
            {
                _rateText.gameObject.SetActive(true);
                _rateText.SetText("money_format", rateChange.Rate);
                _changeText.gameObject.SetActive(true);
                _changeText.SetText("BookmakerScene_update_format", rateChange.ChangeValue);
                // A change of zero shows neither icon.
                _iconUp.gameObject.SetActive(rateChange.ChangeValue > 0);
                _iconDown.gameObject.SetActive(rateChange.ChangeValue < 0);
            }
            else
            {
                // A null RateChange hides every part of the row except the time text, which
                // UpdateTimeAgo clears.
                _changeText.gameObject.SetActive(false);
                _rateText.gameObject.SetActive(false);
                _iconUp.gameObject.SetActive(false);
                _iconDown.gameObject.SetActive(false);
            }
            // Refreshes at once so the time text is right before the next repeating tick.
            UpdateTimeAgo();
        }

        private void UpdateTimeAgo()
        {
            if (_rateChange != null)
            {
                var curTime = DateTime.UtcNow.Ticks;
                // RateChange.Time is compared with UtcNow ticks, so it must hold UTC ticks. The
                // unit is chosen by size and the count is truncated: 59 s shows 59 seconds, 90 s
                // shows 1 minute, and 25 h shows 1 day.
                var time = curTime - _rateChange.Time;
                if (time < TimeSpan.TicksPerSecond * 60)
                {
                    _timeText.SetText("ViewUtils_ago_interval_sec", time / TimeSpan.TicksPerSecond);
                } else if (time < TimeSpan.TicksPerHour)
                {
                    _timeText.SetText("ViewUtils_ago_interval_minutes", time / TimeSpan.TicksPerMinute);
                } else if (time < TimeSpan.TicksPerDay)
                {
                    _timeText.SetText("ViewUtils_ago_interval_hours", time / TimeSpan.TicksPerHour);
                }
                else
                {
                    _timeText.SetText("ViewUtils_ago_interval_days", time / TimeSpan.TicksPerDay);
                }
            }
            else
            {
                _timeText.SetExactText(string.Empty);
            }
        }
    }
}
