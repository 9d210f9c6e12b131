/*
 * Keeps the game's cryptocurrency prices as a current and a previous rate set, each holding a real
 * rate plus a randomized buy and sell rate per coin. A coroutine started on enable repeatedly
 * fetches USD prices over HTTP. It builds a fresh current set from them, saves it through
 * BitcoinDataHelper, records each real-rate change and broadcasts
 * "MessengerKeys_currency_rates_changed". Between fetches it re-randomizes buy and sell rates from
 * the unchanged real rates. The random spread depends on the player's total wealth through the
 * OptionsSetup tiers. Saved rates and history are read lazily, once, by LoadLocalDataIfNeeded,
 * which every public getter and update path calls first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.Library;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App
{
    public class GameOptions : MonoBehaviour
    {
        /// <summary>
        /// Upper bound on the length of RateChanges; ReadRateUpdates drops the oldest entries
        /// beyond it.
        /// </summary>
        public const int RateUpdatesMaxCount = 100;
        /// <summary>
        /// Key prefixes for saved rates; the currency name is appended, giving one key per currency
        /// and rate kind, shared by LoadLocalDataIfNeeded and SaveCurrentData.
        /// </summary>
        private const string RealRatePrefPrefix = "GameOptions_real_rate_";
        private const string BuyRatePrefPrefix = "GameOptions_buy_rate_";
        private const string SellRatePrefPrefix = "GameOptions_sell_rate_";

        /// <summary>
        /// Returns one JSON object with a USD price for each of the five coins, the shape
        /// LoadedData is parsed into.
        /// </summary>
        private const string RequestUrl = "https://min-api.cryptocompare.com/data/pricemulti?fsyms=BTC,ETH,LTC,DASH,XMR&tsyms=USD";

        #region RatesData

        /// <summary>
        /// One full set of whole-number rates keyed by currency: the real rate and a buy and sell
        /// rate derived from it by random multipliers.
        /// </summary>
        private class ObusfactedData
        {
            public Dictionary<Currency, long> RealRates = new Dictionary<Currency, long>();
            public Dictionary<Currency, long> BuyRates = new Dictionary<Currency, long>();
            public Dictionary<Currency, long> SellRates = new Dictionary<Currency, long>();

            /// <summary>
            /// Fills all three dictionaries for the five coins from freshly loaded prices;
            /// moneyHave selects the spread tier used for every coin.
            /// </summary>
            public void Setup(LoadedData data, long moneyHave)
            {
                SetupCurrency(Currency.Bitcoin, data.BTC.USD, moneyHave);
                SetupCurrency(Currency.Ethereum, data.ETH.USD, moneyHave);
                SetupCurrency(Currency.Litecoin, data.LTC.USD, moneyHave);
                SetupCurrency(Currency.Dash, data.DASH.USD, moneyHave);
                SetupCurrency(Currency.Monero, data.XMR.USD, moneyHave);
            }

            private void SetupCurrency(Currency currency, double realRate, long moneyHave)
            {
                // The real rate is rounded to whole dollars, so 6441.59 is stored as 6442.
                RealRates[currency] = (long) System.Math.Round(realRate);

                // Takes the first tier whose MaxMoney exceeds the wealth, else the last. Example:
                // 70000 skips the 50000 tier and takes the 100000 one, while 250000 matches none
                // and falls back to Last().
                OptionsSetup setup = OptionsSetup.OptionsSetups.FirstOrDefault(os => os.MaxMoney > moneyHave) ?? OptionsSetup.OptionsSetups.Last();
                // Example: real rate 6441.59 with a buy multiplier drawn as 1.02 gives 6570.4218,
                // stored as 6570; the sell multiplier is drawn separately from its own range.
                BuyRates[currency] = (long) System.Math.Round(realRate * Random.Range(setup.MinBuyMultiplier, setup.MaxBuyMultiplier));
                SellRates[currency] = (long) System.Math.Round(realRate * Random.Range(setup.MinSellMultiplier, setup.MaxSellMultiplier));
            }

            /// <summary>
            /// Copies every entry of another set into this one's own dictionaries, so later changes
            /// to either set do not show in the other.
            /// </summary>
            public void Setup(ObusfactedData data)
            {
                BuyRates.Clear();

                foreach (KeyValuePair<Currency, long> pair in data.RealRates)
                {
                    RealRates[pair.Key] = pair.Value;
                }

                foreach (KeyValuePair<Currency, long> pair in data.BuyRates)
                {
                    BuyRates[pair.Key] = pair.Value;
                }

                foreach (KeyValuePair<Currency, long> pair in data.SellRates)
                {
                    SellRates[pair.Key] = pair.Value;
                }
            }

            /// <summary>
            /// Draws new buy and sell rates from another set's real rates; those are already whole
            /// numbers, so rounding leaves the real rates equal and only buy and sell change.
            /// </summary>
            public void SetupNew(ObusfactedData data, long haveMoney)
            {
                BuyRates.Clear();
                foreach (KeyValuePair<Currency, long> pair in data.RealRates)
                {
                    SetupCurrency(pair.Key, pair.Value, haveMoney);
                }
            }

            /// <summary>
            /// True only when every cryptocurrency has a positive entry in all three dictionaries;
            /// a missing or zero value anywhere fails the whole set.
            /// </summary>
            public bool Valid()
            {
                return CurrencyItem.Cryptocurrencies.All(c => RealRates.ContainsKey(c) && RealRates[c] > 0 && BuyRates.ContainsKey(c) && BuyRates[c] > 0 && SellRates.ContainsKey(c) && SellRates[c] > 0);
            }

            public override string ToString()
            {
                return string.Join(" | ", BuyRates.Keys.Select(c => c + " = " + BuyRates[c] + " : " + SellRates[c] + ";"));
            }
        }

        /// <summary>
        /// LoadedData was generated from josn by unityjsoncsharp fromjson
        /// First preformat isn't nessesary
        /// Data looks like this for example while all data is loaded via string
        /// {
        ///    "BTC" : {
        ///       "USD" : 6441.59
        ///     },
        ///    "ETH" : {
        ///       "USD" : 490.07
        ///     },
        ///    "LTC" : {
        ///       "USD" : 169.67
        ///     },
        ///    "DASH" : {
        ///       "USD" : 217.37
        ///     },
        ///    "XMR" : {
        ///       "USD" : 186.84
        ///     }
        /// }
        /// </summary>
        [System.Serializable]
        private class LoadedData
        {
            /// <summary>
            /// Field names must match the JSON keys, since JsonUtility maps fields by name.
            /// </summary>
            public Price BTC;
            public Price ETH;
            public Price LTC;
            public Price DASH;
            public Price XMR;

            public override string ToString()
            {
                return "BTC=" + BTC + "; ETH=" + ETH + "; DASH=" + DASH + "; LTC=" + LTC + "; XMR=" + XMR + ";";
            }
        }

        [System.Serializable]
        private class Price
        {
            public double USD;

            public override string ToString()
            {
                return USD.ToString();
            }
        }

        private class OptionsSetup
        {
            public static readonly OptionsSetup[] OptionsSetups =
            {
                // USD limits:
                // up to 50k - (*1.00-1.04; *0.96-1.05)
                new OptionsSetup(50000, 1.00f, 1.04f, 0.96f, 1.05f),
                // up to 100k - (*1.00-1.04; *0.95-1.03)
                new OptionsSetup(100000, 1.00f, 1.04f, 0.95f, 1.03f),
                // all others - (*1.01-1.05; *0.95-1.01)
                new OptionsSetup(-1, 1.01f, 1.05f, 0.95f, 1.01f)
            };

            /// <summary>
            /// Wealth limit below which the tier applies; the last tier's -1 never exceeds a
            /// non-negative amount, so that tier is reached only through the fallback.
            /// </summary>
            public long MaxMoney { get; }

            public float MinBuyMultiplier { get; }
            public float MaxBuyMultiplier { get; }
            public float MinSellMultiplier { get; }
            public float MaxSellMultiplier { get; }

            public OptionsSetup(long maxMoney, float minBuyMultiplier, float maxBuyMultiplier, float minSellMultiplier, float maxSellMultiplier)
            {
                MaxMoney = maxMoney;
                MinBuyMultiplier = minBuyMultiplier;
                MaxBuyMultiplier = maxBuyMultiplier;
                MinSellMultiplier = minSellMultiplier;
                MaxSellMultiplier = maxSellMultiplier;
            }
        }
        #endregion

        /// <summary>
        /// Set once LoadLocalDataIfNeeded has run, so saved data is read only once.
        /// </summary>
        private bool _loaded;

        /// <summary>
        /// Each update moves the current object into _prevData by reference and then builds a new
        /// current one, so the two sets are separate objects again afterward.
        /// </summary>
        private ObusfactedData _currentData = new ObusfactedData();
        private ObusfactedData _prevData = new ObusfactedData();

        /// <summary>
        /// Rate history, newest first, capped at RateUpdatesMaxCount.
        /// </summary>
        private List<RateChange> _rateChanges = new List<RateChange>();

        /// <summary>
        /// The update loop runs only while the component is enabled; OnDisable stops it and
        /// re-enabling starts a fresh loop.
        /// </summary>
        private void OnEnable()
        {
            StartCoroutine(LoadRates());
            Debug.Log("[GameOptions] OnEnable :");
        }

        private void OnDisable()
        {
            StopAllCoroutines();
            Debug.Log("[GameOptions] OnDisable :");
        }

        /// <summary>
        /// If the saved rates fail Valid, both sets are built from built-in fallback prices, spread
        /// by current wealth, so the getters still find data.
        /// </summary>
        private void LoadLocalDataIfNeeded()
        {
            if (_loaded)
            {
                return;
            }

            ObusfactedData savedData = new ObusfactedData();

            foreach (Currency currency in CurrencyItem.Cryptocurrencies)
            {
                savedData.RealRates[currency] = BitcoinStaticContainer.BitcoinDataHelper.GetLong(RealRatePrefPrefix + currency);
                savedData.BuyRates[currency] = BitcoinStaticContainer.BitcoinDataHelper.GetLong(BuyRatePrefPrefix + currency);
                savedData.SellRates[currency] = BitcoinStaticContainer.BitcoinDataHelper.GetLong(SellRatePrefPrefix + currency);
            }

            // Sorted newest first to match the front-of-list inserts in ReadRateUpdates.
            _rateChanges = new List<RateChange>(BitcoinStaticContainer.BitcoinDataHelper.GetRateChanges().OrderByDescending(rc => rc.Time));

            if (savedData.Valid())
            {
                // Both sets start equal, so the ReadRateUpdates call below records no change.
                _prevData.Setup(savedData);
                _currentData.Setup(savedData);
            }
            else
            {
                LoadedData offlineData = new LoadedData()
                {
                    BTC = new Price { USD = 6775 },
                    ETH = new Price { USD = 399 },
                    LTC = new Price { USD = 115 },
                    DASH = new Price { USD = 302 },
                    XMR = new Price { USD = 170 },
                };

                // _currentData has no real rates yet, so held coins are passed to
                // GetMoneyForCurrency with rate 0; current then copies previous, so no change is
                // recorded.
                _prevData.Setup(offlineData, GetMoneyHave());
                _currentData.Setup(_prevData);
            }

            _loaded = true;
            ReadRateUpdates();
        }

        /// <summary>
        /// Writes every current rate under the prefixed keys that LoadLocalDataIfNeeded reads back.
        /// </summary>
        private void SaveCurrentData()
        {
            foreach (KeyValuePair<Currency, long> pair in _currentData.RealRates)
            {
                BitcoinStaticContainer.BitcoinDataHelper.SetLong(RealRatePrefPrefix + pair.Key, pair.Value);
            }

            foreach (KeyValuePair<Currency, long> pair in _currentData.BuyRates)
            {
                BitcoinStaticContainer.BitcoinDataHelper.SetLong(BuyRatePrefPrefix + pair.Key, pair.Value);
            }

            foreach (KeyValuePair<Currency, long> pair in _currentData.SellRates)
            {
                BitcoinStaticContainer.BitcoinDataHelper.SetLong(SellRatePrefPrefix + pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Each getter first ensures saved data is loaded; the dictionary indexer throws for a
        /// currency with no entry.
        /// </summary>
        public long GetCurrentRealRate(Currency currency)
        {
            LoadLocalDataIfNeeded();
            return _currentData.RealRates[currency];
        }

        public long GetPrevRealRate(Currency currency)
        {
            LoadLocalDataIfNeeded();
            return _prevData.RealRates[currency];
        }

        public long GetCurrentBuyRate(Currency currency)
        {
            LoadLocalDataIfNeeded();
            return _currentData.BuyRates[currency];
        }

        public long GetCurrentSellRate(Currency currency)
        {
            LoadLocalDataIfNeeded();
            return _currentData.SellRates[currency];
        }

        public long GetPrevBuyRate(Currency currency)
        {
            LoadLocalDataIfNeeded();
            return _prevData.BuyRates[currency];
        }

        public long GetPrevSellRate(Currency currency)
        {
            LoadLocalDataIfNeeded();
            return _prevData.SellRates[currency];
        }

        /// <summary>
        /// Endless cycle: fetch, then after 5 seconds an offline re-randomization, then 5 more
        /// seconds before the next fetch.
        /// </summary>
        private IEnumerator LoadRates()
        {
            while (true)
            {
                UnityWebRequest www = UnityWebRequest.Get(RequestUrl);
                yield return www.SendWebRequest();
                // A failed request still refreshes buy and sell rates from the existing real
                // rates.
                if (www.isNetworkError || www.isHttpError)
                {
                    UpdateRatesOffline();
                }
                else
                {
                    LoadedData loadedData = JsonUtility.FromJson<LoadedData>(www.downloadHandler.text);
                    // All five prices must be positive, or the rates are left as they are, though
                    // the change message is still broadcast.
                    if (loadedData.BTC.USD > 0 && loadedData.ETH.USD > 0 && loadedData.DASH.USD > 0 && loadedData.LTC.USD > 0 && loadedData.XMR.USD > 0)
                    {
                        LoadLocalDataIfNeeded();

                        // Wealth is measured after this swap but before the new set replaces
                        // _currentData, so it uses the rates the player last saw.
                        _prevData = _currentData;
                        long moneyHave = GetMoneyHave();
                        _currentData = new ObusfactedData();
                        _currentData.Setup(loadedData, moneyHave);
                        SaveCurrentData();

                        ReadRateUpdates();
                    }

                    Messenger.Broadcast("MessengerKeys_currency_rates_changed");
                }

                yield return new WaitForSeconds(5);

                UpdateRatesOffline();

                yield return new WaitForSeconds(5);
            }
        }

        /// <summary>
        /// Total wealth is cash plus bank money plus each held coin, valued by CurrencyUtils at its
        /// current real rate, or 0 if none is stored.
        /// </summary>
        private long GetMoneyHave()
        {
            return CurrencyUtils.GetMoneyCount() + CurrencyUtils.GetBankMoneyCount() + (_currentData != null ? CurrencyItem.Cryptocurrencies.Sum(c => CurrencyUtils.GetMoneyForCurrency(c, _currentData.RealRates.ContainsKey(c) ? _currentData.RealRates[c] : 0, CurrencyUtils.GetCurrencyCount(c))) : 0);
        }

        /// <summary>
        /// Same swap as a network update, but SetupNew keeps the real rates, so ReadRateUpdates
        /// finds no change and only buy and sell rates move.
        /// </summary>
        private void UpdateRatesOffline()
        {
            LoadLocalDataIfNeeded();

            _prevData = _currentData;
            long moneyHave = GetMoneyHave();
            _currentData = new ObusfactedData();
            _currentData.SetupNew(_prevData, moneyHave);
            SaveCurrentData();

            ReadRateUpdates();

            Messenger.Broadcast("MessengerKeys_currency_rates_changed");
        }

        /// <summary>
        /// Each nonzero real-rate difference becomes a RateChange at the front of the list and is
        /// saved. Example: previous 6441 and current 6500 give ChangeValue 59 and Rate 6500.
        /// </summary>
        private void ReadRateUpdates()
        {
            foreach (Currency currency in CurrencyItem.Cryptocurrencies)
            {
                long change = _currentData.RealRates[currency] - _prevData.RealRates[currency];
                if (change != 0)
                {
                    RateChange rateChange = new RateChange()
                    {
                        Time = System.DateTime.UtcNow.Ticks,
                        ChangeValue = change,
                        Currency = currency,
                        Rate = _currentData.RealRates[currency]
                    };
                    _rateChanges.Insert(0, rateChange);

                    BitcoinStaticContainer.BitcoinDataHelper.Save(rateChange);
                }
            }

            // Entries past the first 100 are the oldest, given newest-first order.
            if (_rateChanges.Count > RateUpdatesMaxCount)
            {
                _rateChanges.RemoveRange(RateUpdatesMaxCount, _rateChanges.Count - RateUpdatesMaxCount);
            }
        }

        /// <summary>
        /// Exposes the live list, not a copy, so callers see later inserts and trims.
        /// </summary>
        public List<RateChange> RateChanges => _rateChanges;
    }
}
