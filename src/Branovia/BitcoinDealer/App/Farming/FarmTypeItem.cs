/*
 * Holds the fixed catalogue of farm types and turns per-hour mining rates into per-currency
 * durations. Each FarmTypeItem bundles a localisation name key, power draw, price and working
 * money with a list of CurrencyDurationData, one for each currency that farm can mine. Items is
 * built once during static initialization. Each CurrencyDurationData it builds reads
 * CurrencyItem.Items, so every currency listed here needs an entry there before this type is first
 * used. GetDuration looks up a currency's stored duration and shortens it according to the premium
 * purchases the player owns. NormalFarmTypes lists the sixteen ordinary types, without None and
 * the three premium types.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Data;

namespace Branovia.BitcoinDealer.App.Farming
{
    public class FarmTypeItem
    {
        public const string LowDurationText = "(CHN)";

        /// <summary>
        /// The params array is stored as the same reference, not copied, and its order matters.
        /// FarmUtils.SetSlotFarm uses the first entry as a farm's default currency. Every catalogue
        /// entry below passes at least one entry; with an empty array, both that default and
        /// GetDuration would have nothing to find.
        /// </summary>
        public FarmTypeItem(FarmType type, string nameKey, ObusfactedLong powerConsumptionMicroW, ObusfactedLong price,
            ObusfactedLong workingTime, ObusfactedLong workingMoney, params CurrencyDurationData[] currencyData)
        {
            Type = type;
            NameKey = nameKey;
            PowerConsumptionMicroW = powerConsumptionMicroW;
            Price = price;
            WorkingTime = workingTime;
            WorkingMoney = workingMoney;
            CurrencyData = currencyData;
        }

        public FarmType Type { get; }
        public string NameKey { get; }
        public ObusfactedLong PowerConsumptionMicroW { get; }
        public ObusfactedLong Price { get; }

        [System.Obsolete]
        public ObusfactedLong WorkingTime { get; }

        public ObusfactedLong WorkingMoney { get; }
        public IReadOnlyList<CurrencyDurationData> CurrencyData { get; }

        /// <summary>
        /// Takes the base duration stored for the currency and divides it by 2 with Vip and by 1.5
        /// with Prem. Owning both applies the two cuts in sequence, so 900 becomes 450 and then
        /// 300. First throws InvalidOperationException when this farm has no entry for the
        /// requested currency.
        /// </summary>
        public long GetDuration(Currency currency)
        {
            // Duration is an ObusfactedLong, so .Value reads the plain long that the arithmetic
            // below works on.
            var duration = CurrencyData.First(data => data.Currency == currency).Duration.Value;
            // Integer division truncates, so an odd duration such as 901 becomes 450.
            if (BitcoinStaticContainer.PremFeaturesState.HasPurchase(App.PremShop.PremPurchase.Vip))
                duration /= 2;

            // The double quotient is truncated by the cast, so 451 / 1.5 = 300.67 becomes 300.
            if (BitcoinStaticContainer.PremFeaturesState.HasPurchase(App.PremShop.PremPurchase.Prem))
                duration = (long)(duration / 1.5);

            return duration;
        }

        /// <summary>
        /// Lookup table keyed by FarmType. None maps to null, so indexing with None returns null
        /// instead of throwing, while a key missing from the dictionary makes the indexer throw
        /// KeyNotFoundException. The three premium entries have a price of 0 and much larger
        /// WorkingTime and WorkingMoney values than the normal types. They list all five mined
        /// currencies, as do Type14 to Type16. The ReadOnlyDictionary wrapper stops callers from
        /// adding or replacing entries through Items.
        /// </summary>
        public static readonly IReadOnlyDictionary<FarmType, FarmTypeItem> Items = new ReadOnlyDictionary<FarmType, FarmTypeItem>(new Dictionary<FarmType, FarmTypeItem>
        {
            { FarmType.None, null },
            { FarmType.Type1, new FarmTypeItem(FarmType.Type1,
                "FarmType_type_1_name", new ObusfactedLong(20000000000L), new ObusfactedLong(1000L),
                new ObusfactedLong(432000000000000L),
                new ObusfactedLong(4000L),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 0.8456659619)
                ) },
            { FarmType.Type2, new FarmTypeItem(FarmType.Type2,
                "FarmType_type_2_name", new ObusfactedLong(30000000000L),
                new ObusfactedLong(1500L), new ObusfactedLong(432000000000000L), new ObusfactedLong(6000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.06589785832),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 4.081632653)
                ) },
            { FarmType.Type3, new FarmTypeItem(FarmType.Type3,
                "FarmType_type_3_name", new ObusfactedLong(40000000000L), new ObusfactedLong(2000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(8000L),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 1.1816839),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 3.278688525)) },
            { FarmType.Type4, new FarmTypeItem(FarmType.Type4,
                "FarmType_type_4_name", new ObusfactedLong(60000000000L), new ObusfactedLong(2700L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(9600L),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 1.772525849),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 2.536997886)) },
            { FarmType.Type5, new FarmTypeItem(FarmType.Type5,
                "FarmType_type_5_name", new ObusfactedLong(80000000000L), new ObusfactedLong(5400L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(14400L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.1757276222),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 10.88435374),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 6.557377049)) },
            { FarmType.Type6, new FarmTypeItem(FarmType.Type6,
                "FarmType_type_6_name", new ObusfactedLong(100000000000L), new ObusfactedLong(8000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(20000L),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 2.954209749),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 8.196721311)) },
            { FarmType.Type7, new FarmTypeItem(FarmType.Type7,
                "FarmType_type_7_name", new ObusfactedLong(120000000000L), new ObusfactedLong(11000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(24000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.2635914333)) },
            { FarmType.Type8, new FarmTypeItem(FarmType.Type8,
                "FarmType_type_8_name", new ObusfactedLong(140000000000L), new ObusfactedLong(14000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(33600L),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 5.919661734),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 19.04761905)
                ) },
            { FarmType.Type9, new FarmTypeItem(FarmType.Type9,
                "FarmType_type_9_name", new ObusfactedLong(160000000000L), new ObusfactedLong(17000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(38400L),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 4.726735598)) },
            { FarmType.Type10, new FarmTypeItem(FarmType.Type10,
                "FarmType_type_10_name", new ObusfactedLong(180000000000L), new ObusfactedLong(20000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(46800L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.3953871499),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 7.610993658),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 14.75409836)
                ) },
            { FarmType.Type11, new FarmTypeItem(FarmType.Type11,
                "FarmType_type_11_name", new ObusfactedLong(200000000000L), new ObusfactedLong(23000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(56000L),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 27.21088435)) },
            { FarmType.Type12, new FarmTypeItem(FarmType.Type12,
                "FarmType_type_12_name", new ObusfactedLong(220000000000L), new ObusfactedLong(26000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(66000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.483250961),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 18.03278689)
                ) },
            { FarmType.Type13, new FarmTypeItem(FarmType.Type13,
                "FarmType_type_13_name", new ObusfactedLong(240000000000L), new ObusfactedLong(29000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(72000L),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 7.090103397),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 32.65306122),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 10.14799154)
                ) },
            { FarmType.PremType1, new FarmTypeItem(FarmType.PremType1,
                "FarmType_prem_type_1_name", new ObusfactedLong(350000000000L), new ObusfactedLong(0L),
                new ObusfactedLong(1814400000000000000L), new ObusfactedLong(1000000000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.7688083471),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 10.33973412),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 47.61904762),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 14.79915433),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 28.68852459)
                )  },
            { FarmType.PremType2, new FarmTypeItem(FarmType.PremType2,
                "FarmType_prem_type_2_name", new ObusfactedLong(400000000000L), new ObusfactedLong(0L),
                new ObusfactedLong(1814400000000000000L), new ObusfactedLong(1000000000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.8786381109),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 11.816839),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 54.42176871),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 16.91331924),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 32.78688525))
            },
            { FarmType.PremType3, new FarmTypeItem(FarmType.PremType3,
                "FarmType_prem_type_3_name", new ObusfactedLong(500000000000L), new ObusfactedLong(0L),
                new ObusfactedLong(1814400000000000000L), new ObusfactedLong(1000000000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 1.098297639),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 14.77104874),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 68.02721088),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 21.14164905),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 40.98360656))},
            { FarmType.Type14, new FarmTypeItem(FarmType.Type14,
                "FarmType_type_14_name", new ObusfactedLong(260000000000L),
                new ObusfactedLong(32000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(78000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.5711147721),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 7.680945347),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 35.37414966),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 10.99365751),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 21.31147541)) },
             { FarmType.Type15, new FarmTypeItem(FarmType.Type15,
                "FarmType_type_15_name", new ObusfactedLong(280000000000L),
                new ObusfactedLong(35000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(84000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.6150466776),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 8.271787297),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 38.0952381),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 11.83932347),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 22.95081967)) },
            { FarmType.Type16, new FarmTypeItem(FarmType.Type16,
                "FarmType_type_16_name", new ObusfactedLong(300000000000L),
                new ObusfactedLong(38000L),
                new ObusfactedLong(432000000000000L), new ObusfactedLong(90000L),
                new CurrencyDurationData(Currency.Bitcoin, perInGameHour: 0.6589785832),
                new CurrencyDurationData(Currency.Ethereum, perInGameHour: 8.862629247),
                new CurrencyDurationData(Currency.Litecoin, perInGameHour: 40.81632653),
                new CurrencyDurationData(Currency.Dash, perInGameHour: 12.68498943),
                new CurrencyDurationData(Currency.Monero, perInGameHour: 24.59016393)) },
        });

        /// <summary>
        /// Pairs one currency with the duration derived from a mining rate given per in-game hour.
        /// Building one reads the currency's FractionValue at construction time.
        /// </summary>
        public class CurrencyDurationData
        {
            public CurrencyDurationData(Currency currency, double perInGameHour)
            {
                Currency = currency;
                // The rate is scaled to the currency's smallest unit by multiplying with 10 to the
                // power FractionValue, 3.6e10 is divided by that product, and the result is
                // truncated to long. For example, a rate of 0.5 with FractionValue 2 gives 3.6e10
                // / (0.5 * 100) = 720,000,000. A higher rate therefore gives a shorter duration.
                // CurrencyItem.Items throws KeyNotFoundException for a currency it lacks, which
                // would fail the static initialization of Items.
                Duration = new ObusfactedLong(
                    (long)(3.6e+10 /
                          (perInGameHour * UnityEngine.Mathf.Pow(10, CurrencyItem.Items[currency].FractionValue))));
            }

            public Currency Currency { get; }
            public ObusfactedLong Duration { get; }
        }

        /// <summary>
        /// Type1 through Type16 in ascending order, unlike the initializer of Items, where Type14
        /// to Type16 come after the premium entries.
        /// </summary>
        public static readonly IReadOnlyList<FarmType> NormalFarmTypes = new List<FarmType>
        {
            FarmType.Type1, FarmType.Type2, FarmType.Type3, FarmType.Type4, FarmType.Type5, FarmType.Type6,
            FarmType.Type7, FarmType.Type8, FarmType.Type9, FarmType.Type10, FarmType.Type11, FarmType.Type12,
            FarmType.Type13, FarmType.Type14, FarmType.Type15, FarmType.Type16
        }.AsReadOnly();
    }
}
