/*
 * Keeps the office data in step through BitcoinDataHelper: orders in slots, timed packages, buyer
 * requests, stored farm counts and the time of the last request refill. UpdateOrdersData purges
 * invalid or expired orders and packages and clears slots that point at missing rows. It then
 * gives each empty slot a new order once that slot's wait has passed. UpdateRequests tops the
 * request list up to ten, one per five hours elapsed. Farm counts and the refill time are kept as
 * long keys, not rows.
 */
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Office
{
    public static class OfficeUtils
    {
        private const string RequestAppendTimePref = "OfficeUtils_orders_append_time";
        private const string FarmsCountPrefPrefix = "OfficeUtils_farms_count_";
        /// <summary>
        /// Ten hours in ticks is the wait before an empty slot gets an order, and three of these
        /// (30 h) is an order's lifetime.
        /// </summary>
        private const long AppendOrderFarmInterval = 10L * TimeSpan.TicksPerHour;
        /// <summary>
        /// Five hours in ticks per new buyer request.
        /// </summary>
        private const long AppendRequestInterval = 5L * TimeSpan.TicksPerHour;

        // Orders logic methods

        public static void AddOrderData(OfficeOrderData data)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(data);
        }

        public static void SaveOrderData(OfficeOrderData data)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(data);
        }

        public static void RemoveOrderData(OfficeOrderData data)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Delete(data);
        }

        public static List<OfficeOrderData> GetOrderDatas()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetOfficeOrderDatas();
        }

        public static OfficeOrderData GetNewOrderData(FarmType farmType)
        {
            OfficeOrderData data = new OfficeOrderData();
            // The int Random.Range excludes its top bound, so the count is 20 to 199.
            data.SetCount(UnityEngine.Random.Range(20, 200));
            data.SetFarmType(farmType);
            // Unit price times count times a discount that falls as the count grows: 0.95 at 20,
            // 0.875 at 110 and near 0.8 at 199. For example, unit 100 and count 110 give 100 * 110
            // * 0.875 = 9625, truncated to long.
            data.SetPrice((long)(FarmTypeItem.Items[farmType].Price.Value * data.Count * (0.8f + 0.15f * (1 - (data.Count - 20d) / (200 - 20d)))));
            return data;
        }

        public static void UpdateOrdersData()
        {
            var orders = GetOrderDatas();
            var packages = GetPackages();
            var slotStates = GetOrderSlotStates();
            var curTime = DateTime.UtcNow.Ticks;

            // Drops orders that have no farm type, price or count, are older than 30 h, or are
            // held by no slot; the loop walks backwards so RemoveAt keeps the unvisited indexes
            // valid.
            for (int i = orders.Count - 1; i >= 0; i--)
            {
                var order = orders[i];
                if (order.FarmType == FarmType.None || order.Price == 0 || order.Count == 0 ||
                    curTime - order.AppearaTime > AppendOrderFarmInterval * 3 ||
                    slotStates.All(ooss => ooss.GetOfficeOrderId() != order.Id))
                {
                    orders.RemoveAt(i);
                    RemoveOrderData(order);
                }
            }

            // Drops packages that have no farm type, start time or count, or are held by no slot.
            for (int i = packages.Count - 1; i >= 0; i--)
            {
                var package = packages[i];
                if (package.FarmType == FarmType.None || package.StartTime == 0 || package.Count == 0 ||
                    slotStates.All(ooss => ooss.GetOfficePackageId() != package.Id))
                {
                    packages.RemoveAt(i);
                    RemovePackage(package);
                }
            }

            for (int i = slotStates.Count - 1; i >= 0; i--)
            {
                var slotState = slotStates[i];
                // A slot that points at an order or package that no longer exists is emptied
                // entirely, with both ids set to 0.
                if ((slotState.GetOfficeOrderId() > 0 && orders.All(ood => ood.Id != slotState.OfficeOrderId)) ||
                    (slotState.GetOfficePackageId() > 0 && packages.All(op => op.Id != slotState.OfficePackageId)))
                {
                    slotState.SetOfficeOrderId(0);
                    slotState.SetOfficePackageId(0);
                    SaveOrderSlotState(slotState);
                }
            }
            
            // Runs again because emptying slots above can leave an order that no slot holds any
            // more, such as a surviving order in a slot whose package was removed.
            for (int i = orders.Count - 1; i >= 0; i--)
            {
                var order = orders[i];
                if (order.FarmType == FarmType.None || order.Price == 0 || order.Count == 0 ||
                    curTime - order.AppearaTime > AppendOrderFarmInterval * 3 ||
                    slotStates.All(ooss => ooss.GetOfficeOrderId() != order.Id))
                {
                    orders.RemoveAt(i);
                    RemoveOrderData(order);
                }
            }

            var types = ShopUtils.GetUnlockedFarmTypes();
            // The last two unlocked farm types are left out of new orders.
            types = types.Take(types.Count - 2).ToList();
            foreach (var slot in slotStates)
            {
                // A slot counts as free only when it holds neither an order nor a package, and it
                // must have waited more than ten hours since its last update.
                if (slot.OfficeOrderId == 0 && slot.OfficePackageId == 0 && curTime - slot.LastUpdateTime > AppendOrderFarmInterval)
                {
                    var successOrder = GetNewOrderData(types[UnityEngine.Random.Range(0, types.Count)]);
                    successOrder.AppearaTime = curTime;
                    AddOrderData(successOrder);

                    // The slot takes the Id the order holds once it has been saved.
                    slot.SetOfficeOrderId(successOrder.Id);
                    SaveOrderSlotState(slot);
                }
            }
        }

        // Packages logic methods

        public static void AddPackage(OfficePackage package)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(package);
        }

        public static void SavePackage(OfficePackage package)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(package);
        }

        public static void RemovePackage(OfficePackage package)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Delete(package);
        }

        public static List<OfficePackage> GetPackages()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetOfficePackages();
        }

        public static OfficePackage GetNewPackage(FarmType farmType, long count)
        {
            OfficePackage package = new OfficePackage();
            package.SetFarmType(farmType);
            package.SetCount(count);
            return package;
        }

        // Farms count

        public static long GetFarmsCount(FarmType farmType)
        {
            // The count is stored per farm type under the prefix followed by the enum's name.
            return BitcoinStaticContainer.BitcoinDataHelper.GetLong(FarmsCountPrefPrefix + farmType);
        }

        public static void AppendFarmsCount(FarmType farmType, long count)
        {
            // A negative count subtracts; completing a request passes minus its count.
            BitcoinStaticContainer.BitcoinDataHelper.AppendLong(FarmsCountPrefPrefix + farmType, count);
        }
        
        // Requests logic methods
        public static void AddRequest(OfficeRequest request)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(request);
        }

        public static void SaveRequest(OfficeRequest request)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(request);
        }

        public static void RemoveRequest(OfficeRequest request)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Delete(request);
        }

        public static List<OfficeRequest> GetRequests()
        {
            var data = BitcoinStaticContainer.BitcoinDataHelper.GetOfficeRequests();
            // Rows with no farm type, price or count are deleted from the database and left out of
            // the result. The raw fields are read here, so no hash check runs.
            for (int i = data.Count - 1; i >= 0; i--)
            {
                var request = data[i];
                if (request.FarmType == FarmType.None || request.Price == 0 || request.Count == 0)
                {
                    data.RemoveAt(i);
                    RemoveRequest(request);
                }
            }
            return data;
        }

        public static OfficeRequest GetNewRequest(FarmType farmType)
        {
            OfficeRequest request = new OfficeRequest();
            request.SetFarmType(farmType);
            // The count is 5 to 19, since the int top bound is excluded.
            request.SetCount(UnityEngine.Random.Range(5, 20));
            // The price is count times unit price times a float from 0.9 to 1; for example, 10
            // units at 1000 with 0.95 give 9500.
            request.SetPrice((long)(request.Count * FarmTypeItem.Items[farmType].Price.Value * UnityEngine.Random.Range(0.9f, 1f)));
            return request;
        }

        public static void UpdateRequests()
        {
            var data = GetRequests();
            var curTime = DateTime.UtcNow.Ticks;
            var delta = curTime - GetRequestAppendTime();
            // One request per full five hours, capped so the list holds at most ten: 12 h elapsed
            // with 7 waiting gives min(2, 3) = 2. With ten or more waiting, the count is zero or
            // negative and nothing is added.
            var count = Math.Min(delta / AppendRequestInterval, 10 - data.Count);

            var types = ShopUtils.GetUnlockedFarmTypes();
            types = types.Take(types.Count - 2).ToList();

            for (int i = 0; i < count; i++)
            {
                AddRequest(GetNewRequest(types[UnityEngine.Random.Range(0, types.Count)]));
            }
            // Once a full interval has passed, the append time moves to now even when fewer requests
            // were added, so the leftover part of an interval (2 h in the example) is not carried over.
            if (delta >= AppendRequestInterval)
            {
                SetRequestAppendTime(curTime);
            }
        }

        public static long GetRequestAppendTime()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetLong(RequestAppendTimePref);
        }

        public static void SetRequestAppendTime(long time)
        {
            BitcoinStaticContainer.BitcoinDataHelper.SetLong(RequestAppendTimePref, time);
        }
        
        // Orders packages states methods

        public static List<OfficeOrderSlotState> GetOrderSlotStates()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetOfficeOrderSlotStates();
        }

        public static void SaveOrderSlotState(OfficeOrderSlotState slotState)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(slotState);
        }
    }
}
