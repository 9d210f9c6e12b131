/*
 * Buys and restores the premium purchases through the store's billing service; what the store
 * reports bought is granted (PremPurchaseUtils.ApplyPurchase) before the callback hears of it.
 * The callback gets null on success, else the store's error.
 */
using System;
using Billing;
using Branovia.BitcoinDealer.App.PremShop;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class PremPurchaseHelper : MonoBehaviour
    {
        public void MakePurchase(string sku, Action<string> callback)
        {
            BillingService.Purchase(sku, error =>
            {
                if (string.IsNullOrEmpty(error))
                    PremPurchaseUtils.ApplyPurchase(sku);
                callback(error);
            });
        }

        public void RestoreCompletedTransactions(Action<string> callback)
        {
            BillingService.Restore((skus, error) =>
            {
                if (string.IsNullOrEmpty(error))
                    foreach (var sku in skus)
                        PremPurchaseUtils.ApplyPurchase(sku);
                callback(error);
            });
        }
    }
}
