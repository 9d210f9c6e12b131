/*
 * Holds the fixed catalogue of premium purchases. Each entry pairs a PremPurchase value with store
 * SKUs for Android and iOS, localization keys for name and description, prices in cents for both
 * stores, and whether the purchase is consumable. The static constructor fills Items once, the
 * first time the type is touched, together with the display order SortedPurchases and the set
 * PackViewItems that the shop dialog shows with the larger pack view. Pack entries name other
 * PremPurchase values, which are looked up in Items again when a pack is applied, and farm entries
 * carry the FarmType they grant.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Branovia.BitcoinDealer.App.Farming;

namespace Branovia.BitcoinDealer.App.PremShop {
	public class PremPurchaseItem {
		private readonly PremPurchase _premPurchase;
		private readonly string _androidSku;
		private readonly string _iosSku;

        private readonly string _nameKey;
        private readonly string _descriptionKey;
		/// <summary>
		/// Prices are whole cents, so 1999 stands for 19.99 in the store currency.
		/// </summary>
		private readonly long _androidPriceCents;
		private readonly long _iosPriceCents;
		/// <summary>
		/// Inside a pack, consumable items are applied only the first time that pack is applied,
		/// and non-consumable ones every time.
		/// </summary>
		private readonly bool _consumable;

		/// <summary>
		/// Lookup from every PremPurchase value used here to its item, filled once by the static
		/// constructor and wrapped read-only.
		/// </summary>
		public static IReadOnlyDictionary<PremPurchase, PremPurchaseItem> Items;

		public static readonly IReadOnlyList<PremPurchase> SortedPurchases;

		public static readonly IReadOnlyList<PremPurchase> PackViewItems;

		public PremPurchaseItem(PremPurchase premPurchase, string androidSku, string iosSku,
			string nameKey, string descriptionKey,
			long androidPriceCents, long iosPriceCents, bool consumable) {
			_premPurchase = premPurchase;
			_androidSku = androidSku;
			_iosSku = iosSku;

			_nameKey = nameKey;
			_descriptionKey = descriptionKey;
			_androidPriceCents = androidPriceCents;
			_iosPriceCents = iosPriceCents;
			_consumable = consumable;
		}

		public PremPurchase PremPurchase {
			get { return _premPurchase; }
		}

		/// <summary>
		/// Returns the Android SKU, so lookups by Sku match the Android strings, for example
		/// "no_ad" rather than the iOS "no_ad_miner".
		/// </summary>
		public string Sku {
			get { return _androidSku; }
		}

        public string NameKey
        {
            get { return _nameKey; }
        }

        public string DescriptionKey
        {
            get { return _descriptionKey; }
        }

		/// <summary>
		/// Android price in cents; for MoneyPack4 this returns 349, while the iOS value is 399.
		/// </summary>
		public long PriceCents {
			get { return _androidPriceCents; }
		}

		public bool Consumable {
			get { return _consumable; }
		}

		static PremPurchaseItem() {
			// None maps to null, so code scanning Items.Values must skip null entries. Money and
			// post package purchases are consumable, while NoCommission, FarmDurability,
			// NuclearReactor and NoAd are not. Prem (NoCommission and NoAd) and Vip (the same plus
			// FarmDurability) are packs themselves, and CommonPack2 and CommonPack3 contain them,
			// so applying those nests one pack inside another.
			Items = new ReadOnlyDictionary<PremPurchase, PremPurchaseItem>(new Dictionary<PremPurchase, PremPurchaseItem> {
				{PremPurchase.None, null},
                {PremPurchase.MoneyPack1, new PremPurchaseItem(PremPurchase.MoneyPack1, "money_pack_1", "money_pack_1", "PremPurchase_money_pack_1_name", "PremPurchase_money_pack_1_description", 99, 99, true)},
                {PremPurchase.MoneyPack2, new PremPurchaseItem(PremPurchase.MoneyPack2, "money_pack_2", "money_pack_2", "PremPurchase_money_pack_2_name", "PremPurchase_money_pack_2_description", 99, 99, true)},
                {PremPurchase.MoneyPack3, new PremPurchaseItem(PremPurchase.MoneyPack3, "money_pack_3", "money_pack_3", "PremPurchase_money_pack_3_name", "PremPurchase_money_pack_3_description", 199, 199, true)},
                {PremPurchase.MoneyPack4, new PremPurchaseItem(PremPurchase.MoneyPack4, "money_pack_4", "money_pack_4", "PremPurchase_money_pack_4_name", "PremPurchase_money_pack_4_description", 349, 399, true)},
                {PremPurchase.MoneyPack5, new PremPurchaseItem(PremPurchase.MoneyPack5, "money_pack_5", "money_pack_5", "PremPurchase_money_pack_5_name", "PremPurchase_money_pack_5_description", 599, 599, true)},

                {PremPurchase.PostPackagesPack1, new PremPurchaseItem(PremPurchase.PostPackagesPack1, "post_packages_pack_1", "post_packages_pack_1", "PremPurchase_post_packages_pack_1_name", "PremPurchase_post_packages_pack_1_description", 199, 199, true)},
                {PremPurchase.PostPackagesPack2, new PremPurchaseItem(PremPurchase.PostPackagesPack2, "post_packages_pack_2", "post_packages_pack_2", "PremPurchase_post_packages_pack_2_name", "PremPurchase_post_packages_pack_2_description", 239, 199, true)},
                {PremPurchase.PostPackagesPack3, new PremPurchaseItem(PremPurchase.PostPackagesPack3, "post_packages_pack_3", "post_packages_pack_3", "PremPurchase_post_packages_pack_3_name", "PremPurchase_post_packages_pack_3_description", 449, 499, true)},
                {PremPurchase.PostPackagesPack4, new PremPurchaseItem(PremPurchase.PostPackagesPack4, "post_packages_pack_4", "post_packages_pack_4", "PremPurchase_post_packages_pack_4_name", "PremPurchase_post_packages_pack_4_description", 1999, 1999, true)},

				{PremPurchase.CommonPack1, new PackPremPurchaseItem(PremPurchase.CommonPack1, "common_pack_1", "common_pack_1", "PremPurchase_common_pack_1_name", "PremPurchase_common_pack_1_description", 436, 399, 
                    new[] { PremPurchase.Farm1, PremPurchase.NoAd, PremPurchase.MoneyPack2, PremPurchase.PostPackagesPack1, PremPurchase.NoCommission})},

				{PremPurchase.CommonPack2, new PackPremPurchaseItem(PremPurchase.CommonPack2, "common_pack_2", "common_pack_2", "PremPurchase_common_pack_2_name", "PremPurchase_common_pack_2_description", 1399, 1399, 
                    new[] { PremPurchase.Farm2, PremPurchase.Prem, PremPurchase.MoneyPack4, PremPurchase.PostPackagesPack3, PremPurchase.FarmDurability })},

                {PremPurchase.CommonPack3, new PackPremPurchaseItem(PremPurchase.CommonPack3, "common_pack_3", "common_pack_3", "PremPurchase_common_pack_3_name", "PremPurchase_common_pack_3_description", 3399, 3399, 
                    new[] { PremPurchase.Farm3, PremPurchase.Vip, PremPurchase.MoneyPack5, PremPurchase.PostPackagesPack4, PremPurchase.FarmDurability, PremPurchase.NuclearReactor })},

                {PremPurchase.NoCommission, new PremPurchaseItem(PremPurchase.NoCommission, "no_commission", "no_commission", "PremPurchase_no_commission_name", "PremPurchase_no_commission_description", 99, 99, false)},
                {PremPurchase.FarmDurability, new PremPurchaseItem(PremPurchase.FarmDurability, "farm_durability", "farm_durability", "PremPurchase_farm_durability_name", "PremPurchase_farm_durability_description", 99, 99, false)},
                {PremPurchase.NuclearReactor, new PremPurchaseItem(PremPurchase.NuclearReactor, "nuclear_reactor", "nuclear_reactor", "PremPurchase_nuclear_reactor_name", "PremPurchase_nuclear_reactor_description", 99, 99, false)},
                {PremPurchase.NoAd, new PremPurchaseItem(PremPurchase.NoAd, "no_ad", "no_ad_miner", "PremPurchase_no_ad_name", "PremPurchase_no_ad_description", 99, 99, false)},

                {PremPurchase.Prem, new PackPremPurchaseItem(PremPurchase.Prem, "prem", "prem", "PremPurchase_prem_name", "PremPurchase_prem_description", 499, 499, 
                    new[] { PremPurchase.NoCommission, PremPurchase.NoAd })},

                {PremPurchase.Vip, new PackPremPurchaseItem(PremPurchase.Vip, "vip", "vip_miner", "PremPurchase_vip_name", "PremPurchase_vip_description", 999, 999, 
                    new[] { PremPurchase.NoCommission, PremPurchase.NoAd, PremPurchase.FarmDurability })},

                {PremPurchase.Farm1, new FarmPremPurchaseItem(PremPurchase.Farm1, "farm_1", "farm_1", "PremPurchase_farm_1_name", "PremPurchase_farm_1_description", 199, 199, FarmType.PremType1)},
                {PremPurchase.Farm2, new FarmPremPurchaseItem(PremPurchase.Farm2, "farm_2", "farm_2", "PremPurchase_farm_2_name", "PremPurchase_farm_2_description", 349, 299, FarmType.PremType2)},
                {PremPurchase.Farm3, new FarmPremPurchaseItem(PremPurchase.Farm3, "farm_3", "farm_3", "PremPurchase_farm_3_name", "PremPurchase_farm_3_description", 499, 499, FarmType.PremType3)}
			});

			// Order in which the shop takes purchases before sorting them by price. It names 19 of
			// the 21 purchases, leaving out MoneyPack1 and PostPackagesPack1, so the shop never
			// lists those two, though PostPackagesPack1 still arrives through CommonPack1.
			SortedPurchases = new List<PremPurchase> {
				PremPurchase.NoAd,
                PremPurchase.Farm3, 
                PremPurchase.CommonPack3, 
                PremPurchase.NoCommission,
				PremPurchase.MoneyPack2, 
                PremPurchase.PostPackagesPack2,
                PremPurchase.FarmDurability,
                PremPurchase.NuclearReactor,
				PremPurchase.Prem,
				PremPurchase.MoneyPack3, 
                PremPurchase.PostPackagesPack3, 
                PremPurchase.Vip,
				PremPurchase.MoneyPack4, 
                PremPurchase.Farm2,
                PremPurchase.CommonPack2, 
                PremPurchase.MoneyPack5,
				PremPurchase.PostPackagesPack4, 
				PremPurchase.Farm1,
				PremPurchase.CommonPack1, 
			}.AsReadOnly();

			// Only these three packs get the pack view in the shop; Prem and Vip are packs too but
			// use the default view.
			PackViewItems = new List<PremPurchase> {
				PremPurchase.CommonPack1, 
				PremPurchase.CommonPack2, 
				PremPurchase.CommonPack3
			}.AsReadOnly();
		}
	}
}
