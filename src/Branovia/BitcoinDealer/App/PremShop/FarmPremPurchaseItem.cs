/*
 * Premium purchase item that also names the farm type it grants; DefaultPremPurchaseView uses that
 * type to show farm details.
 */
using Branovia.BitcoinDealer.App.Farming;

namespace Branovia.BitcoinDealer.App.PremShop
{
    public class FarmPremPurchaseItem : PremPurchaseItem
    {
        private readonly FarmType _farmType;

        /// <summary>
        /// Passes true as the base constructor's last argument, where PackPremPurchaseItem passes
        /// false.
        /// </summary>
        public FarmPremPurchaseItem(PremPurchase premPurchase, string androidSku, string iosSku, string nameKey, string descriptionKey, long androidPriceCents, long iosPriceCents, FarmType farmType) 
            : base(premPurchase, androidSku, iosSku, nameKey, descriptionKey, androidPriceCents, iosPriceCents, true)
        {
            _farmType = farmType;
        }

        public FarmType FarmType
        {
            get { return _farmType; }
        }
    }
}
