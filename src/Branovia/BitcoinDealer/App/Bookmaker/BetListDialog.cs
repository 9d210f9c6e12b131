/*
 * Lists the stored bets, newest first. When a bet's time is over and it has no result yet, the
 * dialog asks the rates service for the coin's rate at the bet's end, stores that rate and the
 * result, and pays the stake times the bet's coefficient for a win. Without an answer the bet
 * keeps waiting and is asked for again the next time the list opens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.Utils;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.Networking;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    public class BetListDialog : Dialog, ListView.IListAdapter
    {
        /// <summary>
        /// The rates service keeps minute rates for about a week; older ends are asked for by the hour.
        /// </summary>
        private const long MinutesHistoryInterval = 7 * TimeSpan.TicksPerDay;

        [SerializeField] private ListView _betsList;

        private List<Bet> _bets;
        private readonly List<Bet> _loadingBets = new List<Bet>();
        private readonly List<Bet> _failedBets = new List<Bet>();

        private void Awake()
        {
            _bets = BetUtils.GetBets();
            _bets.Sort((a, b) => b.Id.CompareTo(a.Id));
        }

        protected override void Start()
        {
            base.Start();
            _betsList.SetAdapter(this);

            var time = DateTime.UtcNow.Ticks;
            foreach (var bet in _bets)
            {
                if (bet.GetResult() == BetResult.None && bet.GetStartTime() + bet.Duration <= time)
                {
                    StartCoroutine(LoadResult(bet));
                }
            }
        }

        public int GetItemsCount()
        {
            return _bets.Count;
        }

        public void SetupView(int position, GameObject itemObject)
        {
            var bet = _bets[position];
            itemObject.GetComponent<BetListView>().Setup(bet, GetPrize(bet), _failedBets.Contains(bet), OnTimeOver);
        }

        private void OnTimeOver(Bet bet)
        {
            if (!_loadingBets.Contains(bet))
            {
                StartCoroutine(LoadResult(bet));
            }
        }

        private IEnumerator LoadResult(Bet bet)
        {
            _loadingBets.Add(bet);
            _failedBets.Remove(bet);
            _betsList.OnItemChanged(_bets.IndexOf(bet));

            // The service answers the candle before the one holding the end time, so its time is
            // one to two periods before the end.
            var endTime = bet.GetStartTime() + bet.Duration;
            var byMinutes = DateTime.UtcNow.Ticks - endTime < MinutesHistoryInterval;
            var request = UnityWebRequest.Get(byMinutes
                ? BetUtils.GetMinutesRequestUrl(bet.Currency, endTime)
                : BetUtils.GetHoursRequestUrl(bet.Currency, endTime));
            var maxDiffInterval = byMinutes ? 2 * TimeSpan.TicksPerMinute : 2 * TimeSpan.TicksPerHour;
            yield return request.SendWebRequest();

            _loadingBets.Remove(bet);
            long rate;
            if (!request.isNetworkError && !request.isHttpError &&
                BetUtils.GetRateFromJsonData(request.downloadHandler.text, endTime, maxDiffInterval, out rate))
            {
                SetResult(bet, rate);
            }
            else
            {
                _failedBets.Add(bet);
            }
            _betsList.OnItemChanged(_bets.IndexOf(bet));
        }

        private void SetResult(Bet bet, long rate)
        {
            bool win;
            switch (bet.BetType)
            {
                case BetType.Rise:
                    win = rate > bet.GetStartRate();
                    break;
                case BetType.Fall:
                    win = rate < bet.GetStartRate();
                    break;
                default:
                    win = rate == bet.GetExactForecast();
                    break;
            }

            bet.ResultRate = rate;
            bet.SetResult(win ? BetResult.Win : BetResult.Loose);
            BetUtils.SaveBet(bet);

            if (win)
            {
                CurrencyUtils.AddMoneyCount(GetPrize(bet));
                StaticContainer.SoundPlayer.PlaySound("19_money_get");
                Messenger.Broadcast("MessengerKeys_money_count_changed");
            }
        }

        private static long GetPrize(Bet bet)
        {
            return MathA.Round(bet.GetBetValue() * BetUtils.GetCoefficient(bet));
        }
    }
}
