// The bookmaker's jobs: placing a bet, settling it by the rates service, the screen's rates and their changes.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Bookmaker;
using Branovia.BitcoinDealer.App.Currencies;
using RatesService;
using UnityEngine;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The bookmaker's jobs in the BetScene the start builds, with the rates service on a loopback port or absent.</summary>
    public class BookmakerTests : IDisposable
    {
        /// <summary>
        /// Object path of the bet dialog that the scene creates, used as the prefix for its buttons
        /// and views.
        /// </summary>
        private const string BetDialog = "Scene/BetDialog(Clone)";
        /// <summary>
        /// Served through rates.txt: BTC 7000, ETH 400 and LTC 115 are the rates the bets below are
        /// expected to settle at.
        /// </summary>
        private const string Rates = "0 BTC 7000\n0 ETH 400\n0 LTC 115\n0 DASH 302\n0 XMR 170\n";

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bd-bet-" + Guid.NewGuid());
        /// <summary>
        /// Each test instance gets its own free port, so a listener left from another test cannot
        /// answer.
        /// </summary>
        private readonly int _port = TestSetup.FreePort();
        private HttpListener _service;

        public BookmakerTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _dir);
            // Nothing listens on the port until StartService, so requests fail at once.
            Environment.SetEnvironmentVariable("WEB_REQUEST_HOSTS", "min-api.cryptocompare.com=http://127.0.0.1:" + _port);
        }

        public void Dispose()
        {
            StandIn.Reset();
            _service?.Stop();
            TestSetup.Init();
        }


        private void StartService()
        {
            // The folder may not exist yet, since nothing has read persistentDataPath before this
            // runs, and WriteAllText does not create folders.
            Directory.CreateDirectory(_dir);
            File.WriteAllText(Path.Combine(_dir, "rates.txt"), Rates);
            _service = RatesServer.Start("http://127.0.0.1:" + _port + "/", Path.Combine(_dir, "rates.txt"));
        }

        private static void StartScene()
        {
            StandIn.Reset();
            SceneTable.Install();
            StandIn.LoadSceneNow("BetScene");
            // One 0.1 s step so the loaded scene runs a frame before anything is clicked.
            StandIn.Step(0.1f);
        }

        /// <summary>Runs frames until the condition holds or five seconds have passed.</summary>
        private static void StepUntil(Func<bool> done)
        {
            // At most 250 steps of 0.02 s with a 20 ms sleep each, about 5 s of both game time and
            // wall time. Real network replies can arrive during the sleeps.
            for (int i = 0; i < 250 && !done(); i++)
            {
                StandIn.Step(0.02f);
                Thread.Sleep(20);
            }
        }

        private static string Screen()
        {
            // All displayed lines are joined, so Contains, Matches and Regex counts search the
            // whole screen at once.
            return string.Join("\n", Host.Show());
        }

        private static void Enter(string countView, string digits)
        {
            // Opens the view's keyboard, then clicks one key per character; "1001" clicks keys 1,
            // 0, 0, 1.
            Host.Click(countView + "/keyboardButton");
            foreach (var digit in digits)
                Host.Click(countView + "/keyboard/" + digit);
        }

        /// <summary>
        /// A five-minute bet of 100 at start rate 6775, added straight through BetUtils without the
        /// dialog.
        /// </summary>
        private static Bet AddBet(BetType type, Currency currency, long forecast, long startTime)
        {
            var bet = new Bet { BetType = type, Currency = currency, Duration = 5 * TimeSpan.TicksPerMinute };
            bet.SetBetValue(100);
            bet.SetStartTime(startTime);
            bet.SetStartRate(6775);
            bet.SetExactForecast(forecast);
            BetUtils.AddBet(bet);
            return bet;
        }

        [Fact]
        public void PlacingABetTakesTheStakeOnlyWhenThereIsOneAndTheCashCoversItAndListsItsTimeLeft()
        {
            StartScene();
            CurrencyUtils.AddMoneyCount(1000);
            Host.Click("Scene/bitcoinButton");

            // No stake has been entered yet, so this accept must place nothing. The assertions
            // after the next accept confirm it.
            Host.Click(BetDialog + "/acceptButton");
            Enter(BetDialog + "/betValueView", "1001");
            Host.Click(BetDialog + "/acceptButton");
            Assert.Contains("Not enough money", Screen());
            Assert.Empty(BetUtils.GetBets());
            Assert.Equal(1000, CurrencyUtils.GetMoneyCount());

            // Deleting the last digit turns 1001 into 100, the stake the placed bet is checked
            // for.
            Host.Click(BetDialog + "/betValueView/keyboard/deleteButton");
            Host.Click(BetDialog + "/exactForecastButton");
            Enter(BetDialog + "/forecastView", "7100");
            Host.Click(BetDialog + "/durationButton");
            Host.Click(BetDialog + "/acceptButton");

            var bet = BetUtils.GetBets().Single();
            Assert.Equal(new object[] { BetType.ExactForecast, Currency.Bitcoin, 10 * TimeSpan.TicksPerMinute, 100L, 7100L },
                new object[] { bet.BetType, bet.Currency, bet.Duration, bet.GetBetValue(), bet.GetExactForecast() });
            Assert.Equal(BitcoinStaticContainer.GameOptions.GetCurrentRealRate(Currency.Bitcoin), bet.GetStartRate());
            Assert.InRange(DateTime.UtcNow.Ticks - bet.GetStartTime(), 0, TimeSpan.TicksPerMinute);
            // The 100 stake comes off the 1000 only now that the bet is placed.
            Assert.Equal(900, CurrencyUtils.GetMoneyCount());

            Host.Click("Scene/betListButton");
            // The list's timer reads 10:00, or 09:5x if some seconds passed since placing.
            Assert.Matches(new Regex("/timer \"00:(10:00|09:5\\d)\""), Screen());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void AnEndedBetWaitsWithoutTheServiceAndIsSettledByItsRateWithAWinPaidByTheCoefficient()
        {
            StartScene();
            // Started 15 minutes ago with a five-minute duration, so all three ended 10 minutes
            // ago and only wait for their result rate.
            var ended = DateTime.UtcNow.Ticks - 15 * TimeSpan.TicksPerMinute;
            var rise = AddBet(BetType.Rise, Currency.Bitcoin, 0, ended);
            var fall = AddBet(BetType.Fall, Currency.Bitcoin, 0, ended);
            var exact = AddBet(BetType.ExactForecast, Currency.Ethereum, 400, ended);

            Host.Click("Scene/betListButton");
            StepUntil(() => Regex.Matches(Screen(), "No connection").Count == 3);
            // Checked again because StepUntil gives up silently after about 5 s.
            Assert.Equal(3, Regex.Matches(Screen(), "No connection").Count);
            Assert.All(new[] { rise, fall, exact }, bet => Assert.Equal(BetResult.None, bet.GetResult()));
            Assert.Equal(0, CurrencyUtils.GetMoneyCount());

            // The service comes up; a bet that ends while the list is open is settled too.
            StartService();
            // Started five minutes less one second ago, so it ends about a second later. The list
            // has been reopened and the 1.1 s sleep lets it end.
            var ending = AddBet(BetType.Rise, Currency.Litecoin, 0, DateTime.UtcNow.Ticks - 5 * TimeSpan.TicksPerMinute + TimeSpan.TicksPerSecond);
            Host.Click("Scene/BetListDialog(Clone)/closeButton");
            Host.Click("Scene/betListButton");
            Thread.Sleep(1100);
            // The wait also needs every row to be past "Getting the rate", so the text checks
            // below see final results.
            StepUntil(() => ending.GetResult() != BetResult.None && !Screen().Contains("Getting the rate"));

            // Rise on BTC: 6775 to 7000 wins and fall loses. The exact ETH forecast of 400 meets
            // 400. Rise on LTC from 6775 to 115 loses.
            Assert.Equal(new[] { BetResult.Win, BetResult.Loose, BetResult.Win, BetResult.Loose },
                new[] { rise.GetResult(), fall.GetResult(), exact.GetResult(), ending.GetResult() });
            Assert.Equal(new[] { 7000L, 400L, 115L }, new[] { rise.ResultRate, exact.ResultRate, ending.ResultRate });
            // From a balance of 0 with stakes of 100, the rise win pays 131 and the exact forecast
            // 1010.
            Assert.Equal(131 + 1010, CurrencyUtils.GetMoneyCount());
            Assert.Contains("Won $1010", Screen());
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void TheScreenShowsEachCoinsRateWithItsArrowAndTheRecentChangesWithTheirAge()
        {
            StartService();
            StartScene();
            StepUntil(() => BitcoinStaticContainer.GameOptions.GetCurrentRealRate(Currency.Bitcoin) == 7000);
            StandIn.Step(0.1f);

            Assert.Contains("Scene/Bitcoin \"Rate: $7000\"", Screen());
            Assert.NotNull(Host.Find("Scene/Bitcoin/upImage"));
            Assert.Null(Host.Find("Scene/Bitcoin/downImage"));
            Assert.Null(Host.Find("Scene/Litecoin/upImage"));
            // Time is in ticks, so this makes Bitcoin's first change two hours older before the
            // next refresh reads it.
            BitcoinStaticContainer.GameOptions.RateChanges.First(c => c.Currency == Currency.Bitcoin).Time -= 2 * TimeSpan.TicksPerHour;
            StandIn.Step(1.1f);

            var row = Host.Show().Where(l => l.StartsWith("Scene/Bitcoin/updates/")).ToList();
            // The text from the first quote keeps only the shown value of each of the first three
            // lines of the row: age, rate and change. 7000 less 6775 gives the +$225.
            Assert.Equal(new[] { "\"2 h ago\"", "\"$7000\"", "\"+$225\"" }, row.Take(3).Select(l => l.Substring(l.IndexOf('"'))));
            Assert.Empty(StandIn.Errors);
        }
    }
}
