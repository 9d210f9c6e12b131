/*
 * After a save is loaded, moves every stored timer forward by the time that passed since the save
 * was written, so the period the game was closed does not count. AfterGameLoaded runs the base
 * load handling first and then measures the gap from the save's tick stamp. ApplySaveTimeShift
 * walks each entity list from BitcoinStaticContainer.BitcoinDataHelper, adds the gap to each
 * nonzero time and saves the changed entity back. It then does the same for the global timers kept
 * outside the tables. A time of zero means the timer is not running and is left alone.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Branovia.BitcoinDealer.App.Bookmaker;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Office;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.FleaMarket;
using Branovia.BitcoinDealer.Library.Common;

namespace Branovia.BitcoinDealer.App.DataSaving
{
    public class BitcoinSavingHelper : SavingHelper
    {
        public BitcoinSavingHelper()
        {}
        
        /// <summary>
        /// saveTime is a UTC tick count, since it is compared with DateTime.UtcNow.Ticks; zero or a
        /// negative stamp means nothing is shifted.
        /// </summary>
        protected override void AfterGameLoaded(long saveTime, Dictionary<Type, object[]> readData)
        {
            Debug.Log("[SavingHelper] AfterGameLoaded : ");

            base.AfterGameLoaded(saveTime, readData);

            // Math.Max clamps the gap at zero when the clock reads earlier than the stamp, so
            // timers never move backwards. Example: saved at tick T and loaded at T +
            // 36,000,000,000 (one hour at 10,000,000 ticks per second) gives a shift of
            // 36,000,000,000.
            if (saveTime > 0)
                ApplySaveTimeShift(Math.Max(0, DateTime.UtcNow.Ticks - saveTime));
        }

        private void ApplySaveTimeShift(long timeShift)
        {
            Debug.Log("[SavingHelper] ApplySaveTimeShift : " + timeShift);
            
            // Also covers direct calls: a zero shift would only rewrite unchanged records.
            if (timeShift <= 0)
                return;
            
            BitcoinDataHelper helper = BitcoinStaticContainer.BitcoinDataHelper;
            
            // Farms
            {
                // Start times are moved forward instead of elapsed time being reduced, so anything
                // that later measures now minus start sees only time spent while the game ran. For
                // a farm, GetStartTime checks the stored hash, and a mismatch resets the field,
                // saves the record and throws, which ends this method before the later groups are
                // shifted.
                List<InventoryFarm> farms = helper.GetFarms();
                foreach (InventoryFarm farm in farms)
                {
                    if (farm.GetStartTime() > 0)
                    {
                        // SetStartTime recomputes the hash, so the shifted value still passes its
                        // check when read again.
                        farm.SetStartTime(farm.GetStartTime() + timeShift);
                        helper.Save(farm);
                    }
                }
            }
            
            // Packages
            {
                List<Post.Package> items = helper.GetPackages();
                foreach (Post.Package item in items)
                {
                    if (item.GetStartTime() > 0)
                    {
                        item.SetStartTime(item.GetStartTime() + timeShift);
                        helper.Save(item);
                    }
                }
            }
            
            // Flea market
            {
                List<FleaMarketProduct> items = helper.GetFleaMarketProducts();
                foreach (FleaMarketProduct item in items)
                {
                    if (item.GetStartTime() > 0)
                    {
                        item.SetStartTime(item.GetStartTime() + timeShift);
                        // The price update time moves together with the start time, gated on the
                        // start time only, so the next price change keeps the same distance from
                        // now as when saved.
                        item.SetPriceUpdateTime(item.GetPriceUpdateTime() + timeShift);
                        helper.Save(item);
                    }
                }
            }
            
            // Requests
            {
                List<OfficeOrderData> items = helper.GetOfficeOrderDatas();
                foreach (OfficeOrderData item in items)
                {
                    if (item.AppearaTime > 0)
                    {
                        item.AppearaTime += timeShift;
                        helper.Save(item);
                    }
                }
            }
            
            // Office Packages
            {
                List<OfficePackage> items = helper.GetOfficePackages();
                foreach (OfficePackage item in items)
                {
                    if (item.GetStartTime() > 0)
                    {
                        item.SetStartTime(item.GetStartTime() + timeShift);
                        helper.Save(item);
                    }
                }
            }
            
            // Office slot states
            {
                List<OfficeOrderSlotState> items = helper.GetOfficeOrderSlotStates();
                foreach (OfficeOrderSlotState item in items)
                {
                    if (item.LastUpdateTime > 0)
                    {
                        item.LastUpdateTime += timeShift;
                        helper.Save(item);
                    }
                }
            }

            // Bets
            {
                List<Bet> items = helper.GetBets();
                foreach (Bet item in items)
                {
                    if (item.GetStartTime() > 0)
                    {
                        item.SetStartTime(item.GetStartTime() + timeShift);
                        helper.Save(item);
                    }
                }
            }

            // ShopSlotState
            {
                List<ShopSlotState> items = helper.GetShopSlotStates();
                foreach (ShopSlotState item in items)
                {
                    // Only RedeemTime gates the shift; UpdateTime moves with it so both keep their
                    // spacing.
                    if (item.RedeemTime > 0)
                    {
                        item.RedeemTime += timeShift;
                        item.UpdateTime += timeShift;
                        helper.Save(item);
                    }
                }
            }
            
            // Global timers get the same rule: the first-run time, the last electricity payment
            // for the home and storage counters, and the request and order append times are each
            // moved only when nonzero.
            if (BitcoinStaticContainer.GetFirstRunTime() > 0)
                BitcoinStaticContainer.SetFirstRunTime(BitcoinStaticContainer.GetFirstRunTime() + timeShift);
            
            if (ElectricityUtils.GetLastPayTime(ElectricityUtils.CounterType.Home) > 0)
                ElectricityUtils.SetLastPayTime(ElectricityUtils.CounterType.Home, ElectricityUtils.GetLastPayTime(ElectricityUtils.CounterType.Home) + timeShift);
            
            if (ElectricityUtils.GetLastPayTime(ElectricityUtils.CounterType.Storage) > 0)
                ElectricityUtils.SetLastPayTime(ElectricityUtils.CounterType.Storage, ElectricityUtils.GetLastPayTime(ElectricityUtils.CounterType.Storage) + timeShift);
            
            if (OfficeUtils.GetRequestAppendTime() > 0)
                OfficeUtils.SetRequestAppendTime(OfficeUtils.GetRequestAppendTime() + timeShift);
            
            if (Post.PostUtils.GetOrderAppendTime() > 0)
                Post.PostUtils.SetOrderAppendTime(Post.PostUtils.GetOrderAppendTime() + timeShift);
        }
    }
}
