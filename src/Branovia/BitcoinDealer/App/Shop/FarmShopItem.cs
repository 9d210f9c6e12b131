/*
 * Pairs an inventory farm with its shop price, which is held in an ObusfactedLong and read back
 * through its Value.
 */
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.Library.Data;

namespace Branovia.BitcoinDealer.App.Shop {
	public class FarmShopItem {
		private readonly InventoryFarm _farm;
		private readonly ObusfactedLong _price;

		public FarmShopItem(InventoryFarm farm, long price) {
			_farm = farm;
			_price = new ObusfactedLong(price);
		}

		public InventoryFarm Farm {
			get { return _farm; }
		}

		public long Price {
			get { return _price.Value; }
		}
	}
}
