using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Data;
using SimpleSQL;
using UnityEngine;
using Xunit;
using Where = Branovia.BitcoinDealer.Library.Collections.Tuple<string, object>;

namespace BitcoinDealer.Tests
{
    /// <summary>
    /// The data layer under two of the game's tables, until BitcoinDataHelper builds (see BitcoinDataTests).
    /// </summary>
    public class DataLayerTests
    {
        public class TablesDataHelper : DataHelper
        {
            public IDataContainer Container => Data;

            protected override List<Type> GetDatabaseTypes()
            {
                var types = base.GetDatabaseTypes();
                types.Add(typeof(RateChange));
                types.Add(typeof(ShopSlotState));
                return types;
            }

            protected override IDataContainer GetNewDataContainer()
            {
                return new SqliteDataContainer(GetComponent<SimpleSQLManager>(), GetDatabaseTypes().ToArray());
            }
        }

        public DataLayerTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-data-" + Guid.NewGuid()));
        }

        /// <summary>Quits the running game, if any (pending writes land), and starts it on the same files.</summary>
        private static TablesDataHelper Restart()
        {
            Application.Quit();
            StandIn.Reset();
            var go = new GameObject("StaticContainer");
            go.AddComponent<SimpleSQLManager>();
            return go.AddComponent<TablesDataHelper>();
        }

        [Fact]
        public void StateSurvivesARestartAndDeleteAllKeepsThePivotAndOtherCurrencies()
        {
            var helper = Restart();
            helper.SetLong("money", 500);
            helper.AppendLong("money", 250);
            helper.AppendPrefLong("timer", 7);
            helper.Container.Save(new ShopSlotState { Slot = ShopSlot.Top2, FarmType = FarmType.Type4, RedeemTime = 11 });
            for (int i = 1; i <= 6; i++)
                helper.Container.Save(new RateChange { Time = i, Currency = i % 2 == 0 ? Currency.Bitcoin : Currency.Dash, Rate = i });
            helper.Container.DeleteAll(new RateChange { Time = 4 }, false, new List<Where> { new Where("Currency", Currency.Bitcoin) });

            helper = Restart();
            Assert.Equal(new[] { 750L, 7L }, new[] { helper.GetLong("money"), helper.GetPrefLongValue("timer") });
            var slot = helper.Container.GetData<ShopSlotState>().Single();
            Assert.Equal(new object[] { ShopSlot.Top2, FarmType.Type4, 11L }, new object[] { slot.Slot, slot.FarmType, slot.RedeemTime });
            Assert.Equal(new long[] { 1, 3, 4, 5, 6 }, helper.Container.GetData<RateChange>().Select(c => c.Time).OrderBy(t => t));
        }

        [Fact]
        public void AppliedSnapshotReplacesTheWholeState()
        {
            var helper = Restart();
            helper.SetLong("money", 100);
            var snapshot = helper.GetData();
            helper.SetLong("money", 5);
            helper.SetLong("bonus", 1);
            helper.Container.Save(new RateChange { Time = 1, Currency = Currency.Bitcoin });
            helper.ApplyData(snapshot);

            helper = Restart();
            Assert.Equal(new[] { 100L, 0L }, new[] { helper.GetLong("money"), helper.GetLong("bonus") });
            Assert.Empty(helper.Container.GetData<RateChange>());
        }
    }
}
