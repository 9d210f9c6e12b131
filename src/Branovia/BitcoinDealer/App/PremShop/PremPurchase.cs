/*
 * Premium shop purchases: numbered money, post-package and common packs, one-off upgrades and
 * three farms, with None as zero.
 */
namespace Branovia.BitcoinDealer.App.PremShop
{
	public enum PremPurchase
	{
		None,
		MoneyPack1,
		MoneyPack2,
		MoneyPack3,
		MoneyPack4,
		MoneyPack5,
		PostPackagesPack1,
		PostPackagesPack2,
		PostPackagesPack3,
		PostPackagesPack4,
		CommonPack1,
		CommonPack2,
		CommonPack3,
		NoCommission,
		FarmDurability,
		NuclearReactor,
		NoAd,
		Prem,
        Vip,
		Farm1,
		Farm2,
		Farm3,
	}
}
