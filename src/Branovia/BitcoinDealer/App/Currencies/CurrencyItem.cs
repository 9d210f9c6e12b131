/*
 * Describes each supported currency by its localization keys for name, description and display
 * format, its number of fractional digits, and the storage key that holds its owned amount. A
 * static read-only table maps every Currency value to its item, and a separate list names the
 * crypto entries, leaving Dollar out. Callers look items up by enum value.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Branovia.BitcoinDealer.App.Currencies
{
    public class CurrencyItem
    {
        private const string CountPrefPrefix = "CurrencyItem_count_";

        /// <summary>
        /// Currency.None maps to null rather than to an item, so any lookup of None hands back
        /// null.
        /// </summary>
        public static readonly IReadOnlyDictionary<Currency, CurrencyItem> Items = new ReadOnlyDictionary<Currency, CurrencyItem>(
            new Dictionary<Currency, CurrencyItem>
            {
                {Currency.None, null},
                {Currency.Bitcoin, new CurrencyItem(Currency.Bitcoin, "bitcoin_name", "bitcoin_description", 4, "bitcoin_format")},
                {Currency.Ethereum, new CurrencyItem(Currency.Ethereum, "ethereum_name", "ethereum_description", 3, "ethereum_format")},
                {Currency.Litecoin, new CurrencyItem(Currency.Litecoin, "litecoin_name", "litecoin_description", 2, "litecoin_format")},
                {Currency.Dash, new CurrencyItem(Currency.Dash, "dash_name", "dash_description", 2, "dash_format")},
                {Currency.Monero, new CurrencyItem(Currency.Monero, "monero_name", "monero_description", 2, "monero_format")},
                {Currency.Dollar, new CurrencyItem(Currency.Dollar, "dollar_name", "dollar_description", 2, "dollar_format")},
            });
        public static readonly IReadOnlyList<Currency> Cryptocurrencies = new List<Currency> {
            Currency.Bitcoin,
            Currency.Ethereum,
            Currency.Litecoin,
            Currency.Dash,
            Currency.Monero,
        }.AsReadOnly();

        public CurrencyItem(Currency type, string nameKey, string descriptionKey, int fractionValue, string formatKey)
        {
            Type = type;
            NameKey = nameKey;
            DescriptionKey = descriptionKey;
            // Counts are kept as whole numbers of the smallest unit: with Bitcoin's 4, a stored
            // 12345 stands for 1.2345, as CurrencyUtils divides by 10 to this power.
            FractionValue = fractionValue;
            FormatKey = formatKey;
        }

        public Currency Type { get; }
        public string NameKey { get; }
        public string DescriptionKey { get; }
        public int FractionValue { get; }
        public string FormatKey { get; }

        /// <summary>
        /// The enum name is interpolated, so Bitcoin gives "CurrencyItem_count_Bitcoin".
        /// </summary>
        public string CountPrefKey => $"{CountPrefPrefix}{Type}";
    }
}
