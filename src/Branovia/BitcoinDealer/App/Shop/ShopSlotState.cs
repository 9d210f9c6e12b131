/*
 * SimpleSQL row for one shop slot, keyed by the slot, holding its farm type and two timestamps.
 */
using Branovia.BitcoinDealer.App.Farming;
using SimpleSQL;

namespace Branovia.BitcoinDealer.App.Shop
{
    public class ShopSlotState
    {
        [PrimaryKey]
        public ShopSlot Slot { get; set; }
        public FarmType FarmType { get; set; }
        public long RedeemTime { get; set; }
        public long UpdateTime { get; set; }
    }
}
