/*
 * Premium purchase item that bundles other premium purchases and can report what they would cost
 * if bought one by one.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Branovia.BitcoinDealer.App.PremShop
{
    public class PackPremPurchaseItem : PremPurchaseItem
    {
        private readonly ReadOnlyCollection<PremPurchase> _packPurchases;

        public PackPremPurchaseItem(PremPurchase premPurchase, string androidSku, string iosSku, string nameKey, string descriptionKey, long androidPriceCents, long iosPriceCents, PremPurchase[] packPurchases) 
            : base(premPurchase, androidSku, iosSku, nameKey, descriptionKey, androidPriceCents, iosPriceCents, false)
        {
            // A null array yields an empty read-only collection; a non-null one is copied by
            // ToList, so later changes to the caller's array do not show here.
            if (packPurchases != null)
            {
                _packPurchases = packPurchases.ToList().AsReadOnly();
            }
            else
            {
                _packPurchases = new ReadOnlyCollection<PremPurchase>(new List<PremPurchase>());
            }
        }

        public long PackItemsPriceCents
        {
            get
            {
                // Sums PriceCents of each bundled purchase looked up in Items; e.g. two items at
                // 199 and 299 give 498. An empty pack gives 0.
                return PackPurchases.Select(pp => Items[pp].PriceCents).Sum();
            }
        }

        public ReadOnlyCollection<PremPurchase> PackPurchases
        {
            get { return _packPurchases; }
        }
    }
}
