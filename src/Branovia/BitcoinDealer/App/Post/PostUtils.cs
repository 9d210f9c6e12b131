/*
 * Saves, loads and creates shop orders and post packages, all through BitcoinDataHelper. Reading
 * orders also drops and deletes any order with no farm type or a zero price. AddOrdersIfNeeded
 * keys off a stored timestamp: with no orders and no timestamp yet it seeds three Type1 orders;
 * otherwise it adds one order for each full two hours elapsed, up to ten orders in total, then
 * resets the timestamp to now. New packages carry a farm type and a three-hour delivery duration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Post
{
    public static class PostUtils
    {
        private const string OrderAppendTime = "PostUtils_orders_append_time";
        /// <summary>
        /// Two hours in ticks (100 ns units); one new order is added per full interval elapsed.
        /// </summary>
        private const long AppendOrderFarmInterval = 2 * TimeSpan.TicksPerHour;
        private const int MaxOrdersCount = 10;
        
        public static void AddOrderData(OrderData data)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(data);
        }

        public static void SaveOrderData(OrderData data)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(data);
        }

        public static void RemoveOrderData(OrderData data)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Delete(data);
        }

        public static List<OrderData> GetOrderDatas()
        {
            var dataList = BitcoinStaticContainer.BitcoinDataHelper.GetOrderDatas();
            // Walks backwards so RemoveAt does not shift entries that have not been visited yet.
            for (int i = dataList.Count - 1; i >= 0; --i)
            {
                var orderData = dataList[i];
                if (orderData.FarmType == FarmType.None || orderData.Price == 0)
                {
                    dataList.RemoveAt(i);
                    RemoveOrderData(orderData);
                }
            }
            return dataList;
        }

        public static OrderData GetNewOrderData(FarmType farmType)
        {
            OrderData data = new OrderData();
            // The price is 35 to 45 percent of the farm type's price, truncated; e.g. a price of
            // 1000 gives 350 to 450.
            data.SetPrice((long) (FarmTypeItem.Items[farmType].Price.Value * UnityEngine.Random.Range(0.35f, 0.45f)));
            data.SetFarmType(farmType);
            return data;
        }

        public static void AddOrdersIfNeeded()
        {
            var orderDatas = GetOrderDatas();
            var nowTime = DateTime.UtcNow.Ticks;
            var diff = nowTime - GetOrderAppendTime();
            // diff equals nowTime only when the stored append time is 0; together with an empty
            // order list this seeds the first three orders.
            if (orderDatas.Count == 0 && diff == nowTime)
            {
                for (int i = 0; i < 3; i++)
                {
                    AddOrderData(GetNewOrderData(FarmType.Type1));
                }
                
                SetOrderAppendTime(nowTime);
            }
            else if (diff >= AppendOrderFarmInterval 
                     && orderDatas.Count < MaxOrdersCount)
            {
                List<FarmType> bestFarmTypes = ShopUtils.GetBestFarmTypes();
                // Drops the last two entries of the best farm type list before one is picked at
                // random.
                bestFarmTypes = bestFarmTypes.Take(bestFarmTypes.Count - 2).ToList();
                
                // One order per full interval, capped by the free slots. Example: 5 h since the
                // last append and 7 orders give min(2, 3) = 2 new orders; the append time then
                // resets to now, so the leftover hour is not carried over.
                var addBestFarmCount = Math.Min(diff / AppendOrderFarmInterval, MaxOrdersCount - orderDatas.Count);
                for (int i = 0; i < addBestFarmCount; i++)
                {
                    // Random.Range with int bounds excludes the upper bound, so the index stays
                    // inside the list.
                    AddOrderData(GetNewOrderData(bestFarmTypes[UnityEngine.Random.Range(0, bestFarmTypes.Count)]));
                }
                
                SetOrderAppendTime(nowTime);
            }
        }
        
        public static long GetOrderAppendTime()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetLong(OrderAppendTime);
        }

        public static void SetOrderAppendTime(long time)
        {
            BitcoinStaticContainer.BitcoinDataHelper.SetLong(OrderAppendTime, time);
        }

        public static void AddPackage(Package package)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(package);
        }

        public static void SavePackage(Package package)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(package);
        }

        public static void RemovePackage(Package package)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Delete(package);
        }

        public static List<Package> GetPackages()
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetPackages();
        }

        public static Package GetNewPackage(FarmType farmType)
        {
            Package data = new Package();
            data.SetFarmType(farmType);
            // Each new package takes three hours to deliver; no start time is set here.
            data.SetDuration(3 * TimeSpan.TicksPerHour);
            return data;
        }
    }
}
