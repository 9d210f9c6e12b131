/*
 * Extends the SQLite data container with extra columns used by bet, farm and flea-market records,
 * adding them before the data thread starts.
 */
using System;
using SimpleSQL;
using Branovia.BitcoinDealer.App.Bookmaker;
using Branovia.BitcoinDealer.FleaMarket;
using Branovia.BitcoinDealer.Library.Data;

namespace Branovia.BitcoinDealer.App.DataSaving
{
    public class BitcoinSqlDataContainer : SqliteDataContainer
    {
        public BitcoinSqlDataContainer(SimpleSQLManager sqlManager, params Type[] dataTypes)
            : base(sqlManager, dataTypes)
        {}

        public override void BeforeThreadStart()
        {
            base.BeforeThreadStart();
            
            // Each call names the table through the entity type and the column through nameof, so
            // a column always follows its property's name.
            AddIntColumnIfNeed(typeof(Bet), nameof(Bet.ResultRate));
            AddIntColumnIfNeed(typeof(InventoryFarm), nameof(InventoryFarm.NormalDuration));
            AddStringColumnIfNeed(typeof(InventoryFarm), nameof(InventoryFarm.NormalDurationHash));
            AddIntColumnIfNeed(typeof(FleaMarketProduct), nameof(FleaMarketProduct.ResultPrice));
            AddStringColumnIfNeed(typeof(FleaMarketProduct), nameof(FleaMarketProduct.ResultPriceHash));
        }
    }
}
