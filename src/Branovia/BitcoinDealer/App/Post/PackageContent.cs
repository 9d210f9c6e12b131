/*
 * Immutable holder for what one opened package yields: an inventory farm plus an amount of one
 * currency. PackagesListDialog builds it and PackageContentDialog reads it to fill its rows.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;

namespace Branovia.BitcoinDealer.App.Post
{
    public class PackageContent
    {
        private InventoryFarm _farm;
        private Currency _currency;
        /// <summary>
        /// Amount of _currency granted; the dialog hides the currency row when this is zero or
        /// less.
        /// </summary>
        private long _currencyCount;

        public PackageContent(InventoryFarm farm, Currency currency, long currencyCount)
        {
            _farm = farm;
            _currency = currency;
            _currencyCount = currencyCount;
        }

        public InventoryFarm Farm
        {
            get { return _farm; }
        }

        public Currency Currency
        {
            get { return _currency; }
        }

        public long CurrencyCount
        {
            get { return _currencyCount; }
        }
    }
}
