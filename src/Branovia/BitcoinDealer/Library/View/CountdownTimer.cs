/*
 * A Text counting down to the end of a period given in UTC ticks, shown as hours:minutes:seconds.
 * When the time is up it shows zero, stops and raises OnCountdownEnd once.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.View
{
    [RequireComponent(typeof(Text))]
    public class CountdownTimer : MonoBehaviour
    {
        public delegate void CountdownEndHandler();

        public event CountdownEndHandler OnCountdownEnd;

        private long _endTicks;
        private bool _running;

        public void StartCountdown(long startTicks, long durationTicks)
        {
            _endTicks = startTicks + durationTicks;
            _running = true;

            UpdateTime();
        }

        public void StopCountdown()
        {
            _running = false;
        }

        private void Update()
        {
            if (_running)
            {
                UpdateTime();
            }
        }

        private void UpdateTime()
        {
            // A started second counts as a whole one, so zero is shown only when the time is up.
            long left = Math.Max(0, _endTicks - DateTime.UtcNow.Ticks);
            long seconds = (left + TimeSpan.TicksPerSecond - 1) / TimeSpan.TicksPerSecond;
            GetComponent<Text>().text = string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);

            if (left == 0)
            {
                _running = false;

                if (OnCountdownEnd != null)
                {
                    OnCountdownEnd();
                }
            }
        }
    }
}
