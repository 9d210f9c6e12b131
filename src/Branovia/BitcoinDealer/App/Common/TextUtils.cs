/*
 * Turns tick intervals into text. FormatIntervalHM builds a fixed hours:minutes string. The other
 * two methods choose a localized template by the interval's size: days, hours, or minutes.
 * SetupTextInterval writes the result into a LocalizedText, while FormatInterval returns a string
 * from the LocaleHelper template. Both pass the same arguments for the same keys, so each template
 * must fit the number of arguments its branch supplies.
 */
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.View;
using System;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Exchange;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.Library;
using UnityEngine;
using UnityEngine.UI;
using Logger = Branovia.BitcoinDealer.Library.Logger;

namespace Branovia.BitcoinDealer.App.Common
{
    public static class TextUtils
    {
        private const string TimeFormatHours = "{0:00}:{1:00}";

        public static string FormatIntervalHM(long ticks)
        {
            // Hours are not wrapped at 24, and each part is padded to two digits. For example, 26
            // h 5 min gives "26:05".
            return string.Format(TimeFormatHours, ticks / TimeSpan.TicksPerHour, ticks % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute);
        }

        /// <summary>
        /// At one day or more it passes days, hours, minutes and seconds. At one hour or more it
        /// passes hours, minutes and seconds. Below one hour it passes minutes and seconds. For
        /// example, 1 d 2 h 3 min 4 s passes 1, 2, 3, 4, and 90 s passes 1, 30.
        /// </summary>
        public static void SetupTextInterval(LocalizedText text, long interval)
        {
            if (interval >= TimeSpan.TicksPerDay)
            {
                text.SetText("ViewUtils_interval_dd_hh_mm",
                    interval / TimeSpan.TicksPerDay,
                    interval % TimeSpan.TicksPerDay / TimeSpan.TicksPerHour,
                    interval % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute,
                    interval % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
            } else if (interval >= TimeSpan.TicksPerHour)
            {
                text.SetText("ViewUtils_interval_hh_mm",
                    interval / TimeSpan.TicksPerHour,
                    interval % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute,
                    interval % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
            }
            else
            {
                text.SetText("ViewUtils_interval_mm_ss",
                    interval / TimeSpan.TicksPerMinute,
                    interval % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
            }
        }

        /// <summary>
        /// Uses the same thresholds and arguments as SetupTextInterval, but returns the formatted
        /// string instead of setting a text component.
        /// </summary>
        public static string FormatInterval(long interval)
        {
            if (interval >= TimeSpan.TicksPerDay)
            {
                return string.Format(StaticContainer.LocaleHelper.GetText("ViewUtils_interval_dd_hh_mm"),
                    interval / TimeSpan.TicksPerDay,
                    interval % TimeSpan.TicksPerDay / TimeSpan.TicksPerHour,
                    interval % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute,
                    interval % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
            }
            else if (interval >= TimeSpan.TicksPerHour)
            {
                return string.Format(StaticContainer.LocaleHelper.GetText("ViewUtils_interval_hh_mm"),
                    interval / TimeSpan.TicksPerHour,
                    interval % TimeSpan.TicksPerHour / TimeSpan.TicksPerMinute,
                    interval % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
            }

            return string.Format(StaticContainer.LocaleHelper.GetText("ViewUtils_interval_mm_ss"),
                interval / TimeSpan.TicksPerMinute,
                interval % TimeSpan.TicksPerMinute / TimeSpan.TicksPerSecond);
        }
    }
}
