/*
 * Database row recording one currency's rate and change value at a moment; Time is the unique
 * primary key.
 */
using SimpleSQL;
using Branovia.BitcoinDealer.App.Currencies;

namespace Branovia.BitcoinDealer.App.DataSaving
{
    public class RateChange
    {
        [PrimaryKey]
        public long Time { get; set; }
        public Currency Currency { get; set; }
        public long Rate { get; set; }
        public long ChangeValue { get; set; }
    }
}
