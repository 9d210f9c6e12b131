/*
 * Stores and lists bets through BitcoinStaticContainer.BitcoinDataHelper, works out payout
 * coefficients from bet type and duration, and builds and reads the histominute/histohour rate
 * requests for a currency priced in USD. GetBets drops invalid stored bets while reading them, so
 * callers only see valid ones. For rates, GetMinutesRequestUrl or GetHoursRequestUrl turns a
 * DateTime tick timestamp into a Unix-seconds query. GetRateFromJsonData then accepts the reply
 * only if its first candle lies within a given tick tolerance of the requested time. All times
 * here are DateTime ticks of 100 ns.
 */
using System;
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.Currencies;
using Newtonsoft.Json;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    public class BetUtils
    {
        /// <summary>
        /// Base multipliers for each bet type, scaled by GetDurationCoefficient. For example, a
        /// Rise bet of 5 minutes pays about 1.3 * 1.01 = 1.313.
        /// </summary>
        public const double RiseCoefficient = 1.3;
        public const double FallCoefficient = 1.35;
        public const int ExactRateCoefficient = 10;

        private const string MinutesUrl = "https://min-api.cryptocompare.com/data/histominute?fsym={0}&tsym=USD&limit=1&aggregate=1&toTs={1:0}";
        private const string HoursUrl = "https://min-api.cryptocompare.com/data/histohour?fsym={0}&tsym=USD&limit=1&aggregate=1&toTs={1:0}";

        public static void AddBet(Bet bet)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(bet);
        }

        /// <summary>
        /// Goes through the same Save call as AddBet, so new and changed bets are stored the same
        /// way.
        /// </summary>
        public static void SaveBet(Bet bet)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(bet);
        }

        public static void RemoveBet(Bet bet)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Delete(bet);
        }

        public static List<Bet> GetBets()
        {
            var bets = BitcoinStaticContainer.BitcoinDataHelper.GetBets();

            // Walks backwards so that RemoveAt does not shift items that are still to be checked.
            for (var i = bets.Count - 1; i >= 0; i--)
            {
                var bet = bets[i];
                if (bet.IsValid()) continue;
                // An invalid bet is removed from the returned list and also deleted from storage,
                // so it is not loaded again.
                bets.RemoveAt(i);
                RemoveBet(bet);
            }

            return bets;
        }

        public static double GetCoefficient(Bet bet)
        {
            return GetCoefficient(bet.BetType, bet.Duration);
        }

        public static double GetCoefficient(BetType betType, long duration)
        {
            switch (betType)
            {
                case BetType.Rise:
                    return RiseCoefficient * GetDurationCoefficient(duration);
                case BetType.Fall:
                    return FallCoefficient * GetDurationCoefficient(duration);
                case BetType.ExactForecast:
                    return ExactRateCoefficient * GetDurationCoefficient(duration);
                // Any other bet type gets a flat 1, with no duration scaling.
                default:
                    return 1;
            }
        }

        public static double GetDurationCoefficient(Bet bet)
        {
            return GetDurationCoefficient(bet.Duration);
        }

        /// <summary>
        /// The bounds are inclusive: exactly 5 minutes still gives 1.01. The float literals are
        /// widened to double, so the results are near those values rather than exact.
        /// </summary>
        public static double GetDurationCoefficient(long duration)
        {
            if (duration <= 5 * TimeSpan.TicksPerMinute) return 1.01f;
            if (duration <= 10 * TimeSpan.TicksPerMinute) return 1.03f;
            if (duration <= 30 * TimeSpan.TicksPerMinute) return 1.06f;
            if (duration <= 1 * TimeSpan.TicksPerHour) return 1.13f;
            if (duration <= 6 * TimeSpan.TicksPerHour) return 1.25f;
            if (duration <= 24 * TimeSpan.TicksPerHour) return 1.5f;

            // Past one day the coefficient grows linearly at 0.5 per day. For example, 48 h gives
            // 1 + 0.5 * 2 = 2.0, and 25 h gives about 1.52, which joins the 24 h step of 1.5
            // almost seamlessly.
            return 1 + 0.5 * ((double) duration / TimeSpan.TicksPerDay);
        }

        public static string GetMinutesRequestUrl(Currency currency, long time)
        {
            return GetRequestUrl(MinutesUrl, currency, time);
        }

        public static string GetHoursRequestUrl(Currency currency, long time)
        {
            return GetRequestUrl(HoursUrl, currency, time);
        }

        /// <summary>
        /// The {0} slot takes the ticker symbol and {1:0} takes the Unix seconds with no decimals.
        /// An enum value with no case here throws instead of building a URL.
        /// </summary>
        private static string GetRequestUrl(string baseUrl, Currency currency, long time)
        {
            var currencyName = string.Empty;
            switch (currency)
            {
                case Currency.Bitcoin:
                    currencyName = "BTC";
                    break;
                case Currency.Ethereum:
                    currencyName = "ETH";
                    break;
                case Currency.Litecoin:
                    currencyName = "LTC";
                    break;
                case Currency.Dash:
                    currencyName = "DASH";
                    break;
                case Currency.Monero:
                    currencyName = "XMR";
                    break;
                case Currency.Dollar:
                    currencyName = "USD";
                    break;
                default:
                    throw new ArgumentOutOfRangeException("currency", currency, null);
            }
            return string.Format(baseUrl, currencyName, UnixTimeFromTicks(time));
        }

        /// <summary>
        /// Returns true and the first candle's open price rounded to a whole number, but only when
        /// Response is exactly "Success" and that candle's time is strictly closer than
        /// maxDiffInterval ticks to the requested time. In every other case rate is -1 and the
        /// result is false. Only Data[0] is looked at, which matches the limit=1 in the request
        /// URLs.
        /// </summary>
        public static bool GetRateFromJsonData(string data, long time, long maxDiffInterval, out long rate)
        {
            var container = JsonConvert.DeserializeObject<JsonRateDataContainer>(data);
            if (!"Success".Equals(container.Response))
            {
                rate = -1;
                return false;
            }

            if (container.Data != null && container.Data.Length > 0 &&
                Math.Abs(TicksFromUnixTime(container.Data[0].time) - time) < maxDiffInterval)
            {
                rate = (long) Math.Round(container.Data[0].open);
                return true;
            }

            rate = -1;
            return false;
        }

        private static long UnixTimeFromTicks(long ticks)
        {
            // The epoch DateTime has an unspecified Kind and is used only for its tick count, so
            // the result is true Unix time only when the ticks passed in are UTC. The integer
            // division drops any part of a second.
            var ts = ticks - new DateTime(1970, 1, 1).Ticks;
            ts /= TimeSpan.TicksPerSecond;
            return ts;
        }

        /// <summary>
        /// Inverse of UnixTimeFromTicks, giving whole-second tick values from the epoch.
        /// </summary>
        private static long TicksFromUnixTime(long unixTime)
        {
            var ts = unixTime * TimeSpan.TicksPerSecond;
            return new DateTime(1970, 1, 1).Ticks + ts;
        }

        /// <summary>
        /// Shapes for Json.NET to fill. The lowercase time and open map to the reply's "time" and
        /// "open" fields, and any other fields are ignored.
        /// </summary>
        [Serializable]
        private class JsonRateDataContainer
        {
            public string Response { get; set; }
            public JsonRateData[] Data { get; set; }
        }

        [Serializable]
        private class JsonRateData
        {
            public long time { get; set; }
            public double open { get; set; }
        }
    }
}
