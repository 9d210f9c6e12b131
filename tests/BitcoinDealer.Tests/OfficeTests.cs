// The office's jobs: wholesale orders and their deliveries, buyer requests, the office inventory.
using System;
using System.IO;
using System.Linq;
using BitcoinDealer.Example;
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Office;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace BitcoinDealer.Tests
{
    /// <summary>The office's jobs in the Office scene the start builds; hours pass by moving the saved times back.</summary>
    public class OfficeTests : IDisposable
    {
        /// <summary>
        /// Dialog root paths; the rows under them gain (Clone) and an index when rows repeat.
        /// </summary>
        private const string Orders = "Scene/OfficeOrdersListDialog(Clone)";
        private const string Requests = "Scene/OfficeRequestListDialog(Clone)";
        private const long Hour = TimeSpan.TicksPerHour;

        public OfficeTests()
        {
            // Each test instance saves into a fresh temporary folder of its own.
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "bd-office-" + Guid.NewGuid()));
            StandIn.Reset();
            SceneTable.Install();
            StandIn.LoadSceneNow("Office");
            // 0.2 seconds lets the Office scene finish loading before the first click.
            StandIn.Run(0.2f);
        }

        public void Dispose()
        {
            Assert.True(StandIn.Errors.Count == 0, string.Join("\n", StandIn.Errors));
            StandIn.Reset();
        }

        private static string Screen => string.Join("\n", Host.Show());

        private static void Click(string path)
        {
            Assert.Empty(Host.Click(path));
        }

        private static void Confirm()
        {
            // Takes the last listed positiveButton of a cloned dialog, which here is the
            // confirmation just opened.
            Click(Host.Show().Select(l => l.Split(' ')[0]).Last(p => p.EndsWith("(Clone)/positiveButton")));
        }

        /// <summary>The seconds the package row's timer shows.</summary>
        private static int TimerSeconds()
        {
            var text = Host.Find(Orders + "/list/OfficePackageListView(Clone)/timer").GetComponent<Text>().text;
            // The timer text is parsed as a TimeSpan: "06:00:00" gives 21600.
            return (int) TimeSpan.Parse(text).TotalSeconds;
        }

        /// <summary>
        /// The Type1 unit price, the base for order prices and for inventory value.
        /// </summary>
        private static long FarmUnitPrice => FarmTypeItem.Items[FarmType.Type1].Price.Value;

        [Fact]
        public void OrdersAreBoughtDeliveredSpedUpOpenedIntoStockAndRefilledOrExpiredByTheirTimes()
        {
            var data = BitcoinStaticContainer.BitcoinDataHelper;
            Click("Scene/ordersButton");
            var orders = data.GetOfficeOrderDatas();
            // Opening the orders fills six slots, each with 20 to 199 farms priced at 80 to 95% of
            // count × unit price.
            Assert.Equal(6, orders.Count);
            Assert.All(orders, o => Assert.InRange(o.Count, 20, 199));
            Assert.All(orders, o => Assert.InRange(o.Price / (double) (o.Count * FarmUnitPrice), 0.8, 0.95));

            Click(Orders + "/list/OfficeOrderListView(Clone)[0]/orderButton");
            Assert.Contains("\"Not enough money\"", Screen);
            CurrencyUtils.AddMoneyCount(1000000);
            Click(Orders + "/list/OfficeOrderListView(Clone)[0]/orderButton");
            Confirm();
            // The bought order is the one that can no longer be found by its id.
            var bought = orders.Single(o => data.GetOfficeOrderData(o.Id) == null);
            var package = data.GetOfficePackages().Single();
            Assert.Equal(1000000 - bought.Price, CurrencyUtils.GetMoneyCount());
            Assert.Equal(bought.Count, package.GetCount());
            // Delivery takes six hours plus 360 s per farm beyond 20: 50 farms give 21,600 + 30 ×
            // 360 = 32,400 s; the timer may read up to 5 s less because time has passed.
            var delivery = 6 * 3600 + (int) (bought.Count - 20) * 360;
            Assert.InRange(TimerSeconds(), delivery - 5, delivery);

            Click(Orders + "/list/OfficePackageListView(Clone)/videoButton");
            Confirm();
            // The video halves the remaining time, and no open button is shown while the timer
            // runs.
            Assert.InRange(TimerSeconds(), delivery / 2 - 5, delivery / 2 + 1);
            Assert.Null(Host.Find(Orders + "/list/OfficePackageListView(Clone)/openButton"));

            package.SetStartTime(package.GetStartTime() - delivery * TimeSpan.TicksPerSecond);
            // The start time was backdated by the full delivery; saving and reopening the dialog
            // rebuilds the row with an open button.
            OfficeUtils.SavePackage(package);
            Click(Orders + "/closeButton");
            Click("Scene/ordersButton");
            // Opening moves the farms into Type1 stock and removes the package.
            Click(Orders + "/list/OfficePackageListView(Clone)/openButton");
            Assert.Empty(data.GetOfficePackages());
            Assert.Equal(bought.Count, OfficeUtils.GetFarmsCount(FarmType.Type1));
            // Five order buttons remain, since the slot of the bought order stays empty.
            Assert.Equal(5, Host.Show().Count(l => l.EndsWith("/orderButton [button]")));

            // The used slot waits ten hours; an order older than thirty hours gives way to a new one.
            Click(Orders + "/closeButton");
            Click("Scene/ordersButton");
            Assert.Equal(5, data.GetOfficeOrderDatas().Count);
            // The used slot is the one with OfficeOrderId 0; backdating it just over ten hours
            // lets it take a new order.
            var used = data.GetOfficeOrderSlotStates().Single(s => s.OfficeOrderId == 0);
            used.LastUpdateTime -= 10 * Hour + TimeSpan.TicksPerMinute;
            data.Save(used);
            var old = data.GetOfficeOrderDatas().First();
            // Backdating an order just over thirty hours makes the next opening drop it, and the
            // refill brings the count back to six.
            old.AppearaTime -= 30 * Hour + TimeSpan.TicksPerMinute;
            data.Save(old);
            Click(Orders + "/closeButton");
            Click("Scene/ordersButton");
            Assert.Equal(6, data.GetOfficeOrderDatas().Count);
            Assert.Null(data.GetOfficeOrderData(old.Id));
            Assert.Equal(6, Host.Show().Count(l => l.EndsWith("/orderButton [button]")));
        }

        [Fact]
        public void RequestsComeOnePerFiveHoursUpToTenAndAreCompletedFromStockOrCancelled()
        {
            var data = BitcoinStaticContainer.BitcoinDataHelper;
            Click("Scene/requestsButton");
            var requests = data.GetOfficeRequests();
            // The first opening fills the list to ten requests.
            Assert.Equal(10, requests.Count);

            Click(Requests + "/list/OfficeRequestListView(Clone)[0]/completeButton");
            Assert.Contains("\"Not enough farms in stock\"", Screen);
            Assert.Equal(10, data.GetOfficeRequests().Count);
            var first = requests[0];
            // A stock of Count + 3 leaves 3 after the request is completed.
            OfficeUtils.AppendFarmsCount(first.FarmType, first.Count + 3);
            Click(Requests + "/list/OfficeRequestListView(Clone)[0]/completeButton");
            Confirm();
            // Money starts at 0, so the wallet now holds exactly the price.
            Assert.Equal(first.Price, CurrencyUtils.GetMoneyCount());
            Assert.Equal(3, OfficeUtils.GetFarmsCount(first.FarmType));
            Assert.DoesNotContain(first, data.GetOfficeRequests());

            // With the first request gone, row 0 is requests[1]; cancelling it pays nothing and
            // leaves eight.
            Click(Requests + "/list/OfficeRequestListView(Clone)[0]/cancelButton");
            Assert.DoesNotContain(requests[1], data.GetOfficeRequests());
            Assert.Equal(8, Host.Show().Count(l => l.EndsWith("/cancelButton [button]")));
            Assert.Equal(first.Price, CurrencyUtils.GetMoneyCount());

            // Five hours since the last refill bring one request; opening again at once brings none.
            Click(Requests + "/closeButton");
            // The extra minute puts the refill just past its five-hour mark.
            OfficeUtils.SetRequestAppendTime(OfficeUtils.GetRequestAppendTime() - 5 * Hour - TimeSpan.TicksPerMinute);
            Click("Scene/requestsButton");
            Click(Requests + "/closeButton");
            Click("Scene/requestsButton");
            Assert.Equal(9, data.GetOfficeRequests().Count);

            // A visit four hours in brings none and keeps the refill time, so one more hour brings one.
            Click(Requests + "/closeButton");
            OfficeUtils.SetRequestAppendTime(OfficeUtils.GetRequestAppendTime() - 4 * Hour);
            Click("Scene/requestsButton");
            Click(Requests + "/closeButton");
            Assert.Equal(9, data.GetOfficeRequests().Count);
            // Four hours plus one hour and a minute passes five hours since the kept refill time.
            OfficeUtils.SetRequestAppendTime(OfficeUtils.GetRequestAppendTime() - Hour - TimeSpan.TicksPerMinute);
            Click("Scene/requestsButton");
            Assert.Equal(10, data.GetOfficeRequests().Count);
        }

        [Fact]
        public void TheOfficeInventoryListsPerTypeTheStockWhatIsOnItsWayTheTotalAndItsValue()
        {
            OfficeUtils.AppendFarmsCount(FarmType.Type1, 4);
            var package = OfficeUtils.GetNewPackage(FarmType.Type1, 8);
            package.SetStartTime(DateTime.UtcNow.Ticks);
            // Type1 now has 4 in stock and 8 in a package on its way.
            OfficeUtils.AddPackage(package);
            OfficeUtils.AppendFarmsCount(FarmType.Type2, 3);
            Click("Scene/officeInventoryButton");

            // Cuts each row line after the "]" of its indexed segment and the slash after it,
            // leaving "titleText ..." and the like.
            var rows = Host.Show().Where(l => l.StartsWith("Scene/OfficeInventoryDialog(Clone)/list/")).Select(l => l.Substring(l.IndexOf(']') + 2));
            var type2 = FarmTypeItem.Items[FarmType.Type2];
            // Rows come per type, Type1 then Type2: Type1 totals 4 + 8 = 12, valued at 12 × unit
            // price, and Type2 has nothing ordered.
            Assert.Equal(new[]
            {
                "titleText \"Starter Rig\"", "countText \"4\"", "orderedCountText \"8\"", "summCountText \"12\"", "priceText \"$" + 12 * FarmUnitPrice + "\"",
                "titleText \"" + StaticContainer.LocaleHelper.GetText(type2.NameKey) + "\"",
                "countText \"3\"", "orderedCountText \"0\"", "summCountText \"3\"", "priceText \"$" + 3 * type2.Price.Value + "\""
            }, rows);
        }
    }
}
