/*
 * Keeps a game clock in DateTime ticks that counts focused play at full speed and time spent
 * unfocused or closed at one tenth. The running total and the moment of the last update are stored
 * in prefs, so the clock survives restarts. Update, focus changes and quit each credit the time
 * since the last stored moment at the matching rate, and then move that moment to now.
 * GetGameTimer interpolates between credits using the same rate. For example, 10 minutes away (6e9
 * ticks) adds 6e8 ticks, which is one minute of game time.
 */
using System;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Farming
{
    public class FarmTimeKeeper : MonoBehaviour
    {
        private const string TimerPref = "FarmTimeKeeper_timer";

        private const string LastUpdatePref = "FarmTimeKeeper_update_time";

        /// <summary>
        /// Start and GetGameTimer can both trigger initialization; this flag makes sure the time
        /// away is credited only once.
        /// </summary>
        private bool _initialized;

        private long _gameTimer;
        private long _lastUpdateTime;
        private float _updateTimer;
        private bool _focusStatus;

        private void Start()
        {
            InitializeIfNeed();
        }

        private void Update()
        {
            _updateTimer += Time.deltaTime;
            // The gap is credited about every 5 seconds, so a crash loses at most that much
            // focused time.
            if (_updateTimer > 5)
            {
                AddInGameTime();

                _updateTimer = 0;
            }
        }

        private void InitializeIfNeed()
        {
            if (!_initialized)
            {
                _initialized = true;
                AddOutGameTime();
                _focusStatus = true;
            }
        }

        public void OnApplicationFocus(bool focusStatus)
        {
            _focusStatus = focusStatus;
            // Gaining focus closes an unfocused stretch, so that stretch is credited at one tenth;
            // losing focus closes a focused stretch, which is credited in full.
            if (focusStatus)
            {
                AddOutGameTime();
            }
            else
            {
                AddInGameTime();
            }
        }

        private void OnApplicationQuit()
        {
            if (_focusStatus)
            {
                AddInGameTime();
            }
            else
            {
                AddOutGameTime();
            }
        }

        private void AddInGameTime()
        {
            var nowTicks = DateTime.UtcNow.Ticks;

            var lastUpdateTime = BitcoinStaticContainer.BitcoinDataHelper.GetPrefLongValue(LastUpdatePref);
            // When no update moment has been stored yet, nothing is accumulated: the timer starts
            // at 1 and only the current moment is saved.
            if (lastUpdateTime > 0)
            {
                _gameTimer = BitcoinStaticContainer.BitcoinDataHelper.AppendPrefLong(TimerPref,
                    // Нейтрализуем верятность отсчета в минус
                    (Math.Max(0L, nowTicks - lastUpdateTime)));
            }
            else
            {
                _gameTimer = 1;
            }

            BitcoinStaticContainer.BitcoinDataHelper.SetPrefLong(LastUpdatePref, nowTicks);
            _lastUpdateTime = nowTicks;
        }

        private void AddOutGameTime()
        {
            var nowTicks = DateTime.UtcNow.Ticks;

            var lastUpdateTime = BitcoinStaticContainer.BitcoinDataHelper.GetPrefLongValue(LastUpdatePref);
            if (lastUpdateTime > 0)
            {
                _gameTimer = BitcoinStaticContainer.BitcoinDataHelper.AppendPrefLong(TimerPref,
                    // Нейтрализуем верятность отсчета в минус
                    Math.Max(0L, nowTicks - lastUpdateTime) / 10);
            }
            else
            {
                _gameTimer = 1;
            }

            BitcoinStaticContainer.BitcoinDataHelper.SetPrefLong(LastUpdatePref, nowTicks);
            _lastUpdateTime = nowTicks;
        }

        public long GetGameTimer()
        {
            InitializeIfNeed();
            // Adds the uncredited time since _lastUpdateTime at the current rate, so the value
            // keeps growing smoothly between the 5-second credits.
            return _gameTimer + (DateTime.UtcNow.Ticks - _lastUpdateTime) / (_focusStatus ? 1 : 10);
        }
    }
}
