/*
 * Keeps premium purchase ownership flags in the data helper and hides the ad banner once the NoAd
 * purchase is owned.
 */
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.PremShop
{
    public class PremFeaturesState : MonoBehaviour
    {
        private const string PremPurchasePref = "PremFeaturesStateContainer_";

        private void Start()
        {
            UpdateAdState();
        }

        public bool HasPurchase(PremPurchase purchase)
        {
            // The key is the prefix plus the enum value's name; a stored 1 means owned, and zero
            // or any negative value means not owned.
            return StaticContainer.DataHelper.GetLong(PremPurchasePref + purchase) > 0;
        }

        public void SetHasPurchase(PremPurchase purchase, bool hasPurchase)
        {
            StaticContainer.DataHelper.SetLong(PremPurchasePref + purchase, hasPurchase ? 1 : 0);
            // Refreshes the banner right away, so a change to NoAd shows at once.
            UpdateAdState();
        }

        private void UpdateAdState()
        {
            StaticContainer.AdsHelper.SetBannerVisible(!HasPurchase(PremPurchase.NoAd));
        }
    }
}
