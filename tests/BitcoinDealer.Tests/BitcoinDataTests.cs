/*
 * Checks that saved game data survives a restart. Each test instance points PERSISTENT_DATA_PATH
 * at its own temporary folder. Start builds the static-container object from its components on
 * that folder, and Restart quits and builds it again on the same files. Each test writes through
 * BitcoinDataHelper, restarts, then reads back through the new helper. CountRows opens database.db
 * straight through SQLite to see what actually reached the file.
 */
using System;
using System.IO;
using System.Linq;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Bookmaker;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Common;
using Microsoft.Data.Sqlite;
using Newtonsoft.Json.Linq;
using SimpleSQL;
using UnityEngine;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The saved game's jobs through BitcoinDataHelper and BitcoinSavingHelper, as the start builds them.</summary>
    public class BitcoinDataTests
    {
        /// <summary>
        /// A fresh GUID per instance; xUnit makes a new instance for every test, so no two tests
        /// share a database, save file or prefs file.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "bd-data-" + Guid.NewGuid());

        public BitcoinDataTests()
        {
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", _dir);
            Start();
        }

        /// <summary>Builds the data part of the static-container object, as the start does.</summary>
        private static BitcoinDataHelper Start()
        {
            StandIn.Reset();
            var go = new GameObject("StaticContainer");
            go.SetActive(false);
            go.AddComponent<BitcoinStaticContainer>();
            go.AddComponent<SimpleSQLManager>();
            go.AddComponent<BitcoinDataHelper>();
            go.AddComponent<FarmTimeKeeper>();
            go.AddComponent<PremFeaturesState>();
            go.SetActive(true);
            return BitcoinStaticContainer.BitcoinDataHelper;
        }

        /// <summary>Quits the game (pending writes land) and starts it again on the same files.</summary>
        private static BitcoinDataHelper Restart()
        {
            Application.Quit();
            return Start();
        }

        private long CountRows(string table)
        {
            using (var connection = new SqliteConnection("Data Source=" + Path.Combine(_dir, "database.db")))
            {
                connection.Open();
                var command = connection.CreateCommand();
                command.CommandText = "SELECT COUNT(*) FROM " + table;
                // Microsoft.Data.Sqlite returns COUNT(*) as a 64-bit integer, hence the cast to
                // long.
                return (long) command.ExecuteScalar();
            }
        }

        [Fact]
        public void GameStateSurvivesARestartAndOnlyTheTenNewestRateChangesPerCurrencyStay()
        {
            var helper = BitcoinStaticContainer.BitcoinDataHelper;
            helper.SetLong("money", 500);
            // 500 set, then 250 appended, gives the 750 expected after the restart.
            helper.AppendLong("money", 250);
            var farm = new InventoryFarm();
            farm.SetFarmType(FarmType.Type3);
            farm.SetPrice(1200);
            farm.SetCurrency(Currency.Litecoin);
            helper.Save(farm);
            helper.GetSlotState(2).SetFarmId(farm.Id);
            helper.Save(helper.GetSlotState(2));
            // Times 1 to 12 are Bitcoin and 13 to 15 are Dash, at rates 101 to 115. With ten kept
            // per currency, Bitcoin keeps times 3 to 12 and Dash all three, which leaves 13
            // changes.
            for (int i = 1; i <= 15; i++)
                helper.Save(new RateChange { Time = i, Currency = i <= 12 ? Currency.Bitcoin : Currency.Dash, Rate = 100 + i });

            helper = Restart();

            Assert.Equal(750, helper.GetLong("money"));
            var loaded = helper.GetFarm(helper.GetSlotState(2).GetFarmId());
            Assert.Equal(new object[] { FarmType.Type3, 1200L, Currency.Litecoin },
                new object[] { loaded.GetFarmType(), loaded.GetPrice(), loaded.GetCurrency() });
            // Enumerable.Range(3, 13) yields 3 to 15, so the kept rates sorted are 103 to 115. The
            // two oldest Bitcoin changes (101, 102) are gone.
            Assert.Equal(Enumerable.Range(3, 13).Select(i => 100L + i), helper.GetRateChanges().Select(c => c.Rate).OrderBy(r => r));
            // A further restart and quit let pending writes land, so the direct count shows the
            // trimming reached database.db itself and not only the loaded list.
            Restart();
            Application.Quit();
            Assert.Equal(13, CountRows("RateChange"));
        }

        [Fact]
        public void LoadedGameRestoresTheSavedStateAndMovesTimersByTheTimeSinceTheSave()
        {
            var helper = BitcoinStaticContainer.BitcoinDataHelper;
            // A day in the past, so the timers have a clear value to be moved from.
            var start = DateTime.UtcNow.Ticks - TimeSpan.TicksPerDay;
            helper.SetLong("money", 100);
            var bet = new Bet { BetType = BetType.Rise, Currency = Currency.Bitcoin, Duration = TimeSpan.TicksPerHour };
            bet.SetBetValue(50);
            bet.SetStartTime(start);
            helper.Save(bet);
            helper.Save(new ShopSlotState { Slot = ShopSlot.Top1, FarmType = FarmType.Type1, RedeemTime = start, UpdateTime = start + 1 });
            bool saved = false, loaded = false;
            // Only the state up to here is in the save file. The money change to 5 and the extra
            // bet below come after it, so loading must drop them: money returns to 100 and a
            // single bet remains.
            StaticContainer.SavingHelper.SaveGame(success => saved = success);

            helper.SetLong("money", 5);
            var extra = new Bet { BetType = BetType.Fall, Currency = Currency.Dash };
            extra.SetBetValue(10);
            helper.Save(extra);
            // The save is an hour old.
            var path = Path.Combine(_dir, "saved_game.json");
            var file = JObject.Parse(File.ReadAllText(path));
            // SaveTime is stored in ticks, so taking TicksPerHour off makes the load see an hour
            // between save and load.
            file["SaveTime"] = (long) file["SaveTime"] - TimeSpan.TicksPerHour;
            File.WriteAllText(path, file.ToString());
            StaticContainer.SavingHelper.LoadGame(success => loaded = success);

            helper = Restart();
            Assert.True(saved && loaded);
            Assert.Equal(100, helper.GetLong("money"));
            // The load moves the bet's start by the time since the save. That is one hour plus
            // however long the test ran, so up to a minute more is allowed.
            var shift = helper.GetBets().Single().GetStartTime() - start;
            Assert.InRange(shift, TimeSpan.TicksPerHour, TimeSpan.TicksPerHour + TimeSpan.TicksPerMinute);
            var slot = helper.GetShoplotState(ShopSlot.Top1);
            // Both shop-slot times move by the same shift, so the one-tick gap between RedeemTime
            // and UpdateTime stays.
            Assert.Equal(new[] { start + shift, start + shift + 1 }, new[] { slot.RedeemTime, slot.UpdateTime });
        }

        [Fact]
        public void StoredValueWithAWrongHashIsResetSavedAndReported()
        {
            var helper = BitcoinStaticContainer.BitcoinDataHelper;
            var bet = new Bet { BetType = BetType.Rise, Currency = Currency.Ethereum };
            bet.SetBetValue(300);
            helper.Save(bet);
            // Assigning the field directly instead of through SetBetValue stores a value that the
            // test expects to fail its hash check once it is loaded.
            bet.BetValue = 1000000;
            helper.Save(bet);

            helper = Restart();
            // The first load after the bad write makes the checked getter throw.
            Assert.Throws<SystemException>(() => helper.GetBet(bet.Id).GetBetValue());

            Restart();
            // After one more restart the bet reads 0, so the reset value was written back, not
            // only corrected in memory.
            Assert.Equal(0, BitcoinStaticContainer.BitcoinDataHelper.GetBet(bet.Id).BetValue);
            Assert.Empty(BetUtils.GetBets());
        }
    }
}
