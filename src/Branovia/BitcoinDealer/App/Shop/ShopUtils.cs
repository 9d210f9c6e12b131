/*
 * Decides which farm type the shop shows in each slot and saves that choice per slot through the
 * data helper. The list helpers filter FarmTypeItem.NormalFarmTypes by unlock state and keep
 * catalog order. UpdateSlots rerolls a slot's saved FarmType once its row interval has passed
 * since the later of its last update and last purchase. OnFarmPurchased clears a slot and stamps
 * RedeemTime, which restarts that wait. GetFarmType resolves what a slot displays, reading saved
 * state for some slots and live or fixed types for others.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using Task = Branovia.BitcoinDealer.App.Tasks.Task;

namespace Branovia.BitcoinDealer.App.Shop
{
    public static class ShopUtils
    {
        /// <summary>
        /// Top1–Top4 get a random pick from the low end of the unlocked list, and UpdateSlots
        /// refreshes them only after the PcChangeCurrency task is completed.
        /// </summary>
        private static readonly IReadOnlyList<ShopSlot> TopRandomSlots = new List<ShopSlot>
        {
            ShopSlot.Top1,
            ShopSlot.Top2,
            ShopSlot.Top3,
            ShopSlot.Top4
        }.AsReadOnly();

        /// <summary>
        /// Top5 and Top6 show locked types while any remain; UpdateSlots rerolls their saved state
        /// from the unlocked list only once no type is locked.
        /// </summary>
        private static readonly IReadOnlyList<ShopSlot> TopLockedSlots = new List<ShopSlot>
        {
            ShopSlot.Top5,
            ShopSlot.Top6
        }.AsReadOnly();

        /// <summary>
        /// These bottom slots take fixed positions near the end of the unlocked list and use the
        /// daily interval.
        /// </summary>
        private static readonly IReadOnlyList<ShopSlot> BotRegularSlots = new List<ShopSlot>
        {
            ShopSlot.Bot2,
            ShopSlot.Bot4,
            ShopSlot.Bot6
        }.AsReadOnly();

        private static readonly IReadOnlyList<ShopSlot> BotPremSlots = new List<ShopSlot>
        {
            ShopSlot.Bot1,
            ShopSlot.Bot3,
            ShopSlot.Bot4
        }.AsReadOnly();

        /// <summary>
        /// Cap on how many entries GetBestFarmTypes returns.
        /// </summary>
        private const int BestTypesCount = 6;

        private const long TopRowUpdateInterval = TimeSpan.TicksPerMinute * 60; // Every 60 minutes
        private const long BotRowUpdateInterval = TimeSpan.TicksPerMinute * 60 * 24; // Every 24 hours

        /// <summary>
        /// Walks backwards and inserts at the front, so the result keeps catalog order but holds
        /// only the last six unlocked entries; with ten unlocked types at positions 0–9 it returns
        /// 4–9.
        /// </summary>
        public static List<FarmType> GetBestFarmTypes()
        {
            var resultList = new List<FarmType>();
            for (var i = FarmTypeItem.NormalFarmTypes.Count - 1; i >= 0; i--)
            {
                var farmType = FarmTypeItem.NormalFarmTypes[i];
                if (InventoryUtils.IsFarmUnlocked(farmType))
                {
                    resultList.Insert(0, farmType);
                    if (resultList.Count >= BestTypesCount)
                    {
                        break;
                    }
                }
            }

            return resultList;
        }

        /// <summary>
        /// Same reverse walk with no cap, giving every locked type in catalog order; GetFarmType
        /// uses its first two entries for Top5 and Top6.
        /// </summary>
        public static List<FarmType> GetLockedFarmTypes()
        {
            var resultList = new List<FarmType>();
            for (var i = FarmTypeItem.NormalFarmTypes.Count - 1; i >= 0; i--)
            {
                var farmType = FarmTypeItem.NormalFarmTypes[i];
                if (!InventoryUtils.IsFarmUnlocked(farmType))
                {
                    resultList.Insert(0, farmType);
                }
            }

            return resultList;
        }

        /// <summary>
        /// Like GetBestFarmTypes without the cap; UpdateSlots indexes this list by position from
        /// its end.
        /// </summary>
        public static List<FarmType> GetUnlockedFarmTypes()
        {
            var resultList = new List<FarmType>();
            for (var i = FarmTypeItem.NormalFarmTypes.Count - 1; i >= 0; i--)
            {
                var farmType = FarmTypeItem.NormalFarmTypes[i];
                if (InventoryUtils.IsFarmUnlocked(farmType))
                {
                    resultList.Insert(0, farmType);
                }
            }

            return resultList;
        }
        
        /// <summary>
        /// The new farm carries the catalog working money and price for its type; it is not saved
        /// here.
        /// </summary>
        public static InventoryFarm CreateNewFarm(FarmType farmType)
        {
            var farm = new InventoryFarm();
            farm.SetFarmType(farmType);
            var farmTypeItem = FarmTypeItem.Items[farmType];
            farm.SetWorkingMoneyLeft(farmTypeItem.WorkingMoney.Value);
            farm.SetPrice(farmTypeItem.Price.Value);
            return farm;
        }

        /// <summary>
        /// The else-if chain means Top5/Top6 fall through untouched while locked types exist, and
        /// Bot1, Bot3 and Bot5 match no branch, so their state is never changed here.
        /// </summary>
        public static void UpdateSlots(List<FarmType> unlockedFarmTypes, List<FarmType> lockedTypes,
            bool forced = false)
        {
            // One timestamp is shared by every slot updated in this pass.
            var now = DateTime.UtcNow.Ticks;

            foreach (ShopSlot slot in Enum.GetValues(typeof(ShopSlot)))
            {
                var slotState = GetSlotState(slot);

                if (TopRandomSlots.Contains(slot))
                {
                    if (TaskUtils.IsTaskCompleted(App.Tasks.Task.PcChangeCurrency))
                    {
                        if (now - Math.Max(slotState.RedeemTime, slotState.UpdateTime) >=
                            TopRowUpdateInterval || forced)
                        {
                            // With ten unlocked: 10-3=7, Min(4,7)=4, and integer Random.Range
                            // excludes its upper bound, giving 0–3. With five: Range(0,2) gives 0
                            // or 1. With three: Range(0,1) gives 0.
                            var typeIndex = UnityEngine.Random.Range(0, Math.Min(4, unlockedFarmTypes.Count - (unlockedFarmTypes.Count > 3 ? 3 : 2)));

                            slotState.FarmType = unlockedFarmTypes[typeIndex];
                            slotState.UpdateTime = now;
                            SaveSlotState(slotState);
                        }
                    }
                }
                else if (lockedTypes.Count == 0 && TopLockedSlots.Contains(slot))
                {
                    if (now - Math.Max(slotState.RedeemTime, slotState.UpdateTime) >=
                        TopRowUpdateInterval || forced)
                    {
                        // With ten unlocked, Range(4,7) gives 4–6; with seven, Range(4,4) returns
                        // 4.
                        var typeIndex = UnityEngine.Random.Range(4, Math.Max(4, unlockedFarmTypes.Count - 3));

                        slotState.FarmType = unlockedFarmTypes[typeIndex];
                        slotState.UpdateTime = now;
                        SaveSlotState(slotState);
                    }
                }
                else if (BotRegularSlots.Contains(slot))
                {
                    if (now - Math.Max(slotState.RedeemTime, slotState.UpdateTime) >=
                        BotRowUpdateInterval || forced)
                    {
                        switch (slot)
                        {
                            case ShopSlot.Bot2:
                                // Bot2 takes third from last when more than three are unlocked,
                                // otherwise second from last; with ten unlocked, Bot2, Bot4 and
                                // Bot6 get indices 7, 8 and 9.
                                slotState.FarmType =
                                    unlockedFarmTypes[unlockedFarmTypes.Count - (unlockedFarmTypes.Count > 3 ? 3 : 2)];
                                break;
                            case ShopSlot.Bot4:
                                slotState.FarmType = unlockedFarmTypes[unlockedFarmTypes.Count - 2];
                                break;
                            case ShopSlot.Bot6:
                                slotState.FarmType = unlockedFarmTypes[unlockedFarmTypes.Count - 1];
                                break;
                            default:
                                slotState.FarmType = FarmType.None;
                                break;
                        }

                        slotState.UpdateTime = now;
                        SaveSlotState(slotState);
                    }
                }
            }
        }

        public static ShopSlotState GetSlotState(ShopSlot shopSlot)
        {
            return BitcoinStaticContainer.BitcoinDataHelper.GetShoplotState(shopSlot);
        }

        public static void SaveSlotState(ShopSlotState slotState)
        {
            BitcoinStaticContainer.BitcoinDataHelper.Save(slotState);
        }

        /// <summary>
        /// Premium slots keep their state. Clearing FarmType leaves a saved-state slot showing None
        /// until an update after the interval, now measured from this purchase, or a forced update.
        /// </summary>
        public static void OnFarmPurchased(ShopSlot slot)
        {
            if (TopRandomSlots.Contains(slot) || TopLockedSlots.Contains(slot) || BotRegularSlots.Contains(slot))
            {
                var slotState = GetSlotState(slot);
                slotState.FarmType = FarmType.None;
                slotState.RedeemTime = DateTime.UtcNow.Ticks;
                SaveSlotState(slotState);
            }
        }

        /// <summary>
        /// Top6 uses index Min(1, count-1): the second locked type when two or more exist,
        /// otherwise the same one as Top5. Premium bottom slots are fixed, and any other value
        /// throws.
        /// </summary>
        public static FarmType GetFarmType(ShopSlot slot, List<FarmType> lockedTypes)
        {
            switch (slot)
            {
                case ShopSlot.Top1:
                case ShopSlot.Top2:
                case ShopSlot.Top3:
                case ShopSlot.Top4:
                case ShopSlot.Bot2:
                case ShopSlot.Bot4:
                case ShopSlot.Bot6:
                    return GetSlotState(slot).FarmType;
                case ShopSlot.Top5:
                    if (lockedTypes.Count > 0)
                    {
                        return lockedTypes[0];
                    }
                    else
                    {
                        var slotState = GetSlotState(slot);
                        return slotState.FarmType;
                    }

                case ShopSlot.Top6:
                    if (lockedTypes.Count > 0)
                    {
                        return lockedTypes[Math.Min(1, lockedTypes.Count - 1)];
                    }
                    else
                    {
                        var slotState = GetSlotState(slot);
                        return slotState.FarmType;
                    }

                case ShopSlot.Bot1:
                    return FarmType.PremType1;
                case ShopSlot.Bot3:
                    return FarmType.PremType2;
                case ShopSlot.Bot5:
                    return FarmType.PremType3;
                default:
                    throw new ArgumentOutOfRangeException(nameof(slot), slot, null);
            }
        }
    }
}
