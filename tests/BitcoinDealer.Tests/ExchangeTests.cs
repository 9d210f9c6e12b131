/*
 * Tests the stock exchange scene and the GameOptions rates: fixed or saved rates without the rates
 * service, rates from a local RatesServer, the rate rows and change feed on screen, and trades
 * through the exchange count dialog. Each test starts from a new temporary data folder with the
 * scene loaded but no frame run. Restart quits the application and loads the scene again, so only
 * saved state carries over. RunUntil steps frames until the buy rates visibly change, and Dispose
 * hands the shared setup back through TestSetup.Init.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Computer;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Exchange;
using RatesService;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The stock exchange scene and the rates behind it, with and without the rates service.</summary>
    public class ExchangeTests : IDisposable
    {
        /// <summary>
        /// The coins checked, in the order Bitcoin, Ethereum, Litecoin, Dash, Monero, which the
        /// rate arrays below follow.
        /// </summary>
        private static readonly Currency[] Coins = CurrencyItem.Cryptocurrencies.ToArray();

        public ExchangeTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-exchange-" + Guid.NewGuid()));
            Start();
        }

        public void Dispose()
        {
            TestSetup.Init();
        }


        /// <summary>Starts the game in the exchange scene (Awake and OnEnable only) and gives its rates.</summary>
        private static GameOptions Start()
        {
            // No frame is stepped here; each test steps frames itself when it needs Update to run.
            StandIn.Reset();
            SceneTable.Install();
            StandIn.LoadSceneNow("StockExchangeScene");
            return BitcoinStaticContainer.GameOptions;
        }

        private static GameOptions Restart()
        {
            // Quits, then starts again on the same data folder, so only saved state carries over.
            Application.Quit();
            return Start();
        }

        /// <summary>Runs frames while the request is answered on another thread, until the condition holds.</summary>
        private static void RunUntil(Func<bool> done)
        {
            // Up to 1000 frames of 0.1 s, each with 10 ms of real time for replies that arrive on
            // another thread.
            for (int i = 0; i < 1000 && !done(); i++)
            {
                StandIn.Step(0.1f);
                Thread.Sleep(10);
            }
            Assert.True(done());
        }

        private static long[] BuyRates()
        {
            return Coins.Select(c => BitcoinStaticContainer.GameOptions.GetCurrentBuyRate(c)).ToArray();
        }

        /// <summary>Every coin's buy and sell rates lie within the multipliers of one wealth tier.</summary>
        private static void AssertTier(float minBuy, float maxBuy, float minSell, float maxSell)
        {
            var options = BitcoinStaticContainer.GameOptions;
            foreach (var c in Coins)
            {
                long real = options.GetCurrentRealRate(c);
                // Half a dollar on either side allows for rates rounded to whole dollars.
                Assert.InRange(options.GetCurrentBuyRate(c), real * minBuy - 0.5, real * maxBuy + 0.5);
                Assert.InRange(options.GetCurrentSellRate(c), real * minSell - 0.5, real * maxSell + 0.5);
            }
        }

        private static Text Text(string path)
        {
            return Host.Find(path).GetComponent<Text>();
        }

        private static void Type(string countView, string digits)
        {
            // Opens the named count view's keyboard, then clicks one key for each digit.
            Host.Click("Scene/ExchangeCountDialog(Clone)/" + countView + "/keyboardButton");
            foreach (char digit in digits)
                Host.Click("Scene/ExchangeCountDialog(Clone)/keyboard/" + digit);
        }

        [Fact]
        public void WithoutTheServiceSavedOrFixedRatesAreUsedAndBuyAndSellAreDrawnEachCycleForTheWealth()
        {
            var options = BitcoinStaticContainer.GameOptions;
            // Without the service the fixed real rates are used. With little wealth, buy rates
            // fall within 1.00–1.04 of them and sell rates within 0.96–1.05.
            Assert.Equal(new long[] { 6775, 399, 115, 302, 170 }, Coins.Select(c => options.GetCurrentRealRate(c)));
            AssertTier(1.00f, 1.04f, 0.96f, 1.05f);
            var first = BuyRates();
            RunUntil(() => !BuyRates().SequenceEqual(first));
            // After a redraw, the previous buy rates are the first ones, and the new ones are
            // saved under GameOptions_buy_rate_ plus the coin.
            Assert.Equal(first, Coins.Select(c => options.GetPrevBuyRate(c)));
            Assert.Equal(BuyRates(), Coins.Select(c => BitcoinStaticContainer.BitcoinDataHelper.GetLong("GameOptions_buy_rate_" + c)));

            // A saved real rate and $200000 in the bank: after the restart the saved rates stay
            // until the next draw, which uses the top tier.
            BitcoinStaticContainer.BitcoinDataHelper.SetLong("GameOptions_real_rate_Bitcoin", 10000);
            CurrencyUtils.AddBankMoneyCount(200000);
            var saved = BuyRates();
            options = Restart();
            Assert.Equal(10000, options.GetCurrentRealRate(Currency.Bitcoin));
            Assert.Equal(saved, BuyRates());
            RunUntil(() => !BuyRates().SequenceEqual(saved));
            Assert.Equal(10000, options.GetCurrentRealRate(Currency.Bitcoin));
            AssertTier(1.01f, 1.05f, 0.95f, 1.01f);

            // Coins count toward the wealth: the bank emptied, 20 BTC at $10000 keep the top tier.
            CurrencyUtils.AddBankMoneyCount(-200000);
            // 200000 units are 20 BTC, worth $200000 at a rate of 10000.
            CurrencyUtils.AddCurrencyCount(Currency.Bitcoin, 200000);
            // Two draws in a row both stay in the top tier.
            for (int i = 0; i < 2; i++)
            {
                var drawn = BuyRates();
                RunUntil(() => !BuyRates().SequenceEqual(drawn));
                AssertTier(1.01f, 1.05f, 0.95f, 1.01f);
            }
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void WithTheServiceItsRatesAreTakenAndEachChangeIsStoredKeptAfterARestartAndShownInTheFeed()
        {
            string table = Path.Combine(Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH"), "rates.txt");
            Directory.CreateDirectory(Path.GetDirectoryName(table));
            // The rate table served by the local RatesServer; 20000.4 is read as 20000.
            File.WriteAllText(table, "0 BTC 20000.4\n0 ETH 1000\n0 LTC 100\n0 DASH 302\n0 XMR 180\n");
            string prefix = "http://127.0.0.1:" + TestSetup.FreePort() + "/";
            var service = RatesServer.Start(prefix, table);
            // Sends requests for the public rates host to the local server instead.
            Environment.SetEnvironmentVariable("WEB_REQUEST_HOSTS", "min-api.cryptocompare.com=" + prefix);
            // 20 BTC, worth more than $100000 at the old rate as at the new, put the rates in the top tier.
            CurrencyUtils.AddCurrencyCount(Currency.Bitcoin, 200000);
            var options = Restart();
            RunUntil(() => options.GetCurrentRealRate(Currency.Bitcoin) == 20000);
            // Stops the server once Bitcoin's new rate is in, so no later reply changes the rates.
            service.Stop();
            AssertTier(1.01f, 1.05f, 0.95f, 1.01f);
            Assert.Equal(new long[] { 20000, 1000, 100, 302, 180 }, Coins.Select(c => options.GetCurrentRealRate(c)));
            // Newest first; Dash did not change.
            var changes = new[] { "Monero +10 180", "Litecoin -15 100", "Ethereum +601 1000", "Bitcoin +13225 20000" };
            Assert.Equal(changes, options.RateChanges.Select(c => c.Currency + " " + c.ChangeValue.ToString("+0;-0") + " " + c.Rate));
            // The feed lines under rateUpdates show the same changes, in the same order, as "+$"
            // or "-$" amounts.
            Assert.Equal(new[] { "+$10", "-$15", "+$601", "+$13225" }, Host.Show().Where(l => l.StartsWith("Scene/rateUpdates/"))
                .Select(l => l.Substring(l.IndexOf('"')).Trim('"')));

            // After TestSetup.Init and a restart, the service's rate and the change list are still
            // there.
            TestSetup.Init();
            options = Restart();
            Assert.Equal(20000, options.GetCurrentRealRate(Currency.Bitcoin));
            Assert.Equal(changes, options.RateChanges.Select(c => c.Currency + " " + c.ChangeValue.ToString("+0;-0") + " " + c.Rate));
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void TheScreenShowsEachCoinsRatesWithColourAndArrowsAndTheClockAndFollowsEachChange()
        {
            var options = BitcoinStaticContainer.GameOptions;
            string before = DateTime.Now.ToString("HH:mm");
            StandIn.Step(0.1f);
            // The clock is read before and after a frame, so the test still passes if the minute
            // turns over between them.
            Assert.Contains(Text("Scene/timeText").text, new[] { before, DateTime.Now.ToString("HH:mm") });
            Assert.Equal(DateTime.Now.ToString("dd/MM"), Text("Scene/dateText").text);
            void AssertRows()
            {
                foreach (var c in Coins)
                {
                    long real = options.GetCurrentRealRate(c), buy = options.GetCurrentBuyRate(c), sell = options.GetCurrentSellRate(c);
                    Assert.Equal("$" + buy, Text("Scene/" + c + "/buyRateText").text);
                    Assert.Equal(ExchangeUtils.GetBuyTextColor(real, buy), Text("Scene/" + c + "/buyRateText").color);
                    Assert.Equal("$" + sell, Text("Scene/" + c + "/sellRateText").text);
                    Assert.Equal(ExchangeUtils.GetSellTextColor(real, sell), Text("Scene/" + c + "/sellRateText").color);
                    // An up arrow exists only when the rate rose from the previous one, and a down
                    // arrow only when it fell; equal rates show neither.
                    Assert.Equal(options.GetPrevBuyRate(c) < buy, Host.Find("Scene/" + c + "/buyIconUp") != null);
                    Assert.Equal(options.GetPrevBuyRate(c) > buy, Host.Find("Scene/" + c + "/buyIconDown") != null);
                    Assert.Equal(options.GetPrevSellRate(c) < sell, Host.Find("Scene/" + c + "/sellIconUp") != null);
                    Assert.Equal(options.GetPrevSellRate(c) > sell, Host.Find("Scene/" + c + "/sellIconDown") != null);
                }
            }
            AssertRows();
            var shown = BuyRates();
            // The rows are checked again after a redraw to show that they follow it.
            RunUntil(() => !BuyRates().SequenceEqual(shown));
            AssertRows();
            Assert.Empty(StandIn.Errors);
        }

        [Fact]
        public void TradesShowTheirResultFirstAndMoveCoinsAndBankMoneyAtTheUnadjustedRates()
        {
            CurrencyUtils.AddBankMoneyCount(100000);
            CurrencyUtils.AddCurrencyCount(Currency.Bitcoin, 5000);
            var options = BitcoinStaticContainer.GameOptions;
            StandIn.Step(0.1f);

            long buy = options.GetCurrentBuyRate(Currency.Bitcoin);
            Host.Click("Scene/Bitcoin/button");
            Type("buyCountView", "2500");
            // 2500 units are 0.25 BTC, and the price is rounded up to whole dollars; 5000 + 2500
            // units show as 0.7500 BTC before the trade is accepted.
            long price = (long) Math.Ceiling(2500 * buy / 10000.0);
            Assert.Equal("0.7500 BTC", Text("Scene/ExchangeCountDialog(Clone)/currencyUpdatedValueText").text);
            Assert.Equal("$" + (100000 - price), Text("Scene/ExchangeCountDialog(Clone)/moneyUpdatedValueText").text);
            Host.Click("Scene/ExchangeCountDialog(Clone)/acceptButton");
            Assert.Equal(100000 - price, CurrencyUtils.GetBankMoneyCount());
            Assert.Equal(7500, CurrencyUtils.GetCurrencyCount(Currency.Bitcoin));
            // Accepting the trade closes the dialog.
            Assert.Null(Host.Find("Scene/ExchangeCountDialog(Clone)"));

            long sell = options.GetCurrentSellRate(Currency.Bitcoin);
            Host.Click("Scene/Bitcoin/button");
            Host.Click("Scene/ExchangeCountDialog(Clone)/sellViewButton");
            Type("sellCountView", "1000");
            // Selling 1000 of the 7500 units leaves 0.6500 BTC; the gain is also rounded up.
            long gain = (long) Math.Ceiling(1000 * sell / 10000.0);
            Assert.Equal("0.6500 BTC", Text("Scene/ExchangeCountDialog(Clone)/currencyUpdatedValueText").text);
            Assert.Equal("$" + (100000 - price + gain), Text("Scene/ExchangeCountDialog(Clone)/moneyUpdatedValueText").text);
            Host.Click("Scene/ExchangeCountDialog(Clone)/acceptButton");
            Assert.Equal(100000 - price + gain, CurrencyUtils.GetBankMoneyCount());
            Assert.Equal(6500, CurrencyUtils.GetCurrencyCount(Currency.Bitcoin));
            // 1.1 s lets the bank balance text catch up with the account.
            StandIn.Run(1.1f);
            Assert.Equal("$" + (100000 - price + gain), Text("Scene/bankBalance").text);

            Host.Click("Scene/bankButton");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<PcBankDialog>());
            Assert.Empty(StandIn.Errors);
        }
    }
}
