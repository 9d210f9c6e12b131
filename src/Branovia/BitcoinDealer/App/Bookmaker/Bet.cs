/*
 * Stores one bet row for SimpleSQL: the kind of bet, its currency and duration, the rate it ended
 * at, and the stake, start time, start rate, forecast and result, each of the last five with a hash
 * beside it. Setters write the value and its hash together. The checked getters recompute the hash;
 * on a mismatch they reset the value, save the row and throw SystemException.
 */
using Branovia.BitcoinDealer.App.Currencies;
using net.branovia.miner.Helpers;
using SimpleSQL;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    public class Bet
    {
        private delegate void ResetValueHandler();

        [PrimaryKey] public int Id { get; set; }

        public BetType BetType { get; set; }

        public Currency Currency { get; set; }

        public long Duration { get; set; }

        public long ResultRate { get; set; }

        public long BetValue { get; set; }
        public string BetValueHash { get; set; }

        public long StartTime { get; set; }
        public string StartTimeHash { get; set; }

        public long StartRate { get; set; }
        public string StartRateHash { get; set; }

        public long ExactForecast { get; set; }
        public string ExactForecastHash { get; set; }

        public BetResult Result { get; set; }
        public string ResultHash { get; set; }

        /// <summary>
        /// A bet needs a kind, a currency and a stake; the stored values are read unchecked.
        /// </summary>
        public bool IsValid()
        {
            return BetType != BetType.None && Currency != Currency.None && BetValue > 0;
        }

        public long GetBetValue()
        {
            CheckValue(BetValue, BetValueHash, ResetBetValue);
            return BetValue;
        }

        public void SetBetValue(long value)
        {
            BetValue = value;
            BetValueHash = HashHelper.GetHash(GetStringForHash(BetValue));
        }

        private void ResetBetValue()
        {
            BetValue = 0;
        }

        public long GetStartTime()
        {
            CheckValue(StartTime, StartTimeHash, ResetStartTime);
            return StartTime;
        }

        public void SetStartTime(long time)
        {
            StartTime = time;
            StartTimeHash = HashHelper.GetHash(GetStringForHash(StartTime));
        }

        private void ResetStartTime()
        {
            StartTime = 0;
        }

        public long GetStartRate()
        {
            CheckValue(StartRate, StartRateHash, ResetStartRate);
            return StartRate;
        }

        public void SetStartRate(long rate)
        {
            StartRate = rate;
            StartRateHash = HashHelper.GetHash(GetStringForHash(StartRate));
        }

        private void ResetStartRate()
        {
            StartRate = 0;
        }

        public long GetExactForecast()
        {
            CheckValue(ExactForecast, ExactForecastHash, ResetExactForecast);
            return ExactForecast;
        }

        public void SetExactForecast(long rate)
        {
            ExactForecast = rate;
            ExactForecastHash = HashHelper.GetHash(GetStringForHash(ExactForecast));
        }

        private void ResetExactForecast()
        {
            ExactForecast = 0;
        }

        public BetResult GetResult()
        {
            CheckValue((int)Result, ResultHash, ResetResult);
            return Result;
        }

        public void SetResult(BetResult result)
        {
            Result = result;
            ResultHash = HashHelper.GetHash(GetStringForHash((int)Result));
        }

        private void ResetResult()
        {
            Result = BetResult.None;
        }

        private void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
        {
            // Zero values pass unchecked, so after a reset the row reads as 0 without throwing.
            if (value == 0)
            {
                return;
            }

            if (!HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
            {
                var v = value;
                var h = hash;
                var ch = HashHelper.GetHash(GetStringForHash(value));
                resetValueHandler.Invoke();
                BitcoinStaticContainer.BitcoinDataHelper.Save(this);
                throw new System.SystemException("[ERROR] Value corrupted : v=" + v + "; h=" + h + "; ch=" + ch + ";");
            }
        }

        private string GetStringForHash(long value)
        {
            // For example, Id 2 and stake 500 give "2_Bet_500".
            return Id + "_" + GetType().Name + "_" + value;
        }
    }
}
