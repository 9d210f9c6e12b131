/*
 * Grants the rewards of a completed premium purchase. The public entry takes a store SKU, finds
 * the matching catalogue item and switches on its PremPurchase: money and post package purchases
 * add resources, feature purchases set a flag in the shared premium state, and farm purchases add
 * a new farm to the inventory. A pack then has each of its contents applied through the same path,
 * recursing for packs inside packs, while a saved per-pack marker keeps consumable contents from
 * being granted again later.
 */
using System;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.PremShop {
	public static class PremPurchaseUtils {

		private const string PackConsumableAppliedPrefPrefix = "PremPurchaseUtils_pack_consumable_applied";

		public static void ApplyPurchase(string sku) {
			// Matches against the Android SKU. First throws if no item has this SKU, and the null
			// check skips the None entry.
			PremPurchaseItem premPurchaseItem = PremPurchaseItem.Items.Values.First(item => item != null && item.Sku.Equals(sku));
			ApplyPurchase(premPurchaseItem);
		}

		private static void ApplyPurchase(PremPurchaseItem premPurchaseItem) {
			Debug.Log("[PremPurchaseUtils] ApplyPurchase: " + premPurchaseItem.PremPurchase);
			switch (premPurchaseItem.PremPurchase) {
				case PremPurchase.MoneyPack1:
					AddMoneyCount(5000);
					break;

				case PremPurchase.MoneyPack2:
					AddMoneyCount(10000);
					break;

				case PremPurchase.MoneyPack3:
					AddMoneyCount(25000);
					break;

				case PremPurchase.MoneyPack4:
					AddMoneyCount(50000);
					break;

				case PremPurchase.MoneyPack5:
					AddMoneyCount(100000);
					break;

				case PremPurchase.PostPackagesPack1:
					AddPostPackagesCount(1);
					break;

				case PremPurchase.PostPackagesPack2:
					AddPostPackagesCount(5);
					break;

				case PremPurchase.PostPackagesPack3:
					AddPostPackagesCount(10);
					break;

				case PremPurchase.PostPackagesPack4:
					AddPostPackagesCount(50);
					break;

				// Common packs grant nothing themselves; their contents are applied after the
				// switch.
				case PremPurchase.CommonPack1:
				case PremPurchase.CommonPack2:
				case PremPurchase.CommonPack3:
					// Ignore
					break;

				case PremPurchase.NoCommission:
					BitcoinStaticContainer.PremFeaturesState.SetHasPurchase(PremPurchase.NoCommission, true);
					break;

				case PremPurchase.FarmDurability:
					BitcoinStaticContainer.PremFeaturesState.SetHasPurchase(PremPurchase.FarmDurability, true);
					break;

				case PremPurchase.NuclearReactor:
					BitcoinStaticContainer.PremFeaturesState.SetHasPurchase(PremPurchase.NuclearReactor, true);
					Messenger.Broadcast("MessengerKeys_nuclear_reactor_purchased");
					break;

				case PremPurchase.NoAd:
					BitcoinStaticContainer.PremFeaturesState.SetHasPurchase(PremPurchase.NoAd, true);
					break;

				// Prem and Vip set their own flag here and, being packs, also apply their contents
				// below.
				case PremPurchase.Prem:
					BitcoinStaticContainer.PremFeaturesState.SetHasPurchase(PremPurchase.Prem, true);
					break;

				case PremPurchase.Vip:
					BitcoinStaticContainer.PremFeaturesState.SetHasPurchase(PremPurchase.Vip, true);
					break;

				case PremPurchase.Farm1:
					AddFarm(FarmType.PremType1);
					break;

				case PremPurchase.Farm2:
					AddFarm(FarmType.PremType2);
					break;

				case PremPurchase.Farm3:
					AddFarm(FarmType.PremType3);
					break;

				default:
					throw new ArgumentOutOfRangeException();
			}

			// Runs after the switch for every pack, so CommonPack2 applies Prem, which in turn
			// applies NoCommission and NoAd.
			if (premPurchaseItem is PackPremPurchaseItem)
				ApplyPackItems((PackPremPurchaseItem) premPurchaseItem);
		}

		private static void AddMoneyCount(long count) {
			CurrencyUtils.AddMoneyCount(count);
			StaticContainer.SoundPlayer.PlaySound("19_money_get", 1f);
			Messenger.Broadcast("MessengerKeys_money_count_changed");
		}

		private static void AddPostPackagesCount(long count) {
			var farmTypes = ShopUtils.GetBestFarmTypes();
			for (int i = 0; i < count; i++) {
				// Each package is built for a farm type picked at random from the best farm types;
				// the int RandomRange excludes its upper bound, so the index stays below Count.
				PostUtils.AddPackage(PostUtils.GetNewPackage(farmTypes[UnityEngine.Random.RandomRange(0, farmTypes.Count)]));
			}
		}

		private static void AddFarm(FarmType farmType) {
			var inventoryFarm = ShopUtils.CreateNewFarm(farmType);
			inventoryFarm.SetNormalDuration(true);
			InventoryUtils.AddFarm(inventoryFarm);
		}

		private static void ApplyPackItems(PackPremPurchaseItem premPurchaseItem) {
			// The marker is read before the loop and set after it. The first CommonPack1 applies
			// everything in it; a second one skips the consumable MoneyPack2 and PostPackagesPack1
			// but applies NoAd and NoCommission again.
			bool consumableApplied = BitcoinStaticContainer.BitcoinDataHelper.GetLong(PackConsumableAppliedPrefPrefix + premPurchaseItem) > 0;
			foreach (PremPurchaseItem item in premPurchaseItem.PackPurchases.Select(pp => PremPurchaseItem.Items[pp])) {
				if (!item.Consumable || !consumableApplied)
					ApplyPurchase(item);
			}
			BitcoinStaticContainer.BitcoinDataHelper.SetLong(PackConsumableAppliedPrefPrefix + premPurchaseItem, 1);
		}

		public static bool IsFarmPrem(FarmType farmType) {
			return PremPurchaseItem.Items.Values.Any(ppi => ppi is FarmPremPurchaseItem && ((FarmPremPurchaseItem)ppi).FarmType == farmType);
		}

		public static PremPurchaseItem GetPremPurcahseItem(FarmType farmType) {
			// First throws if no farm purchase grants this farm type, so callers can check
			// IsFarmPrem beforehand.
			return PremPurchaseItem.Items.Values.First(ppi => ppi is FarmPremPurchaseItem && ((FarmPremPurchaseItem)ppi).FarmType == farmType);
		}
	}
}
