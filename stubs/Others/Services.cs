/*
 * Stand-ins for the ad service and the store's billing service, which are not rebuilt here.
 * The ad service's rewarded video is reported watched at once. The billing service never takes a
 * payment: every purchase answers unpaid and a restore finds no purchases (only the tests may set
 * it to paid).
 */
using System;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("BitcoinDealer.Tests")]

namespace Ads
{
    public static class AdService
    {
        public static bool BannerVisible { get; private set; }

        public static void ShowRewardedVideo(Action<bool> onClosed)
        {
            Console.WriteLine("Ad: rewarded video watched");
            onClosed(true);
        }

        public static void SetBannerVisible(bool visible)
        {
            BannerVisible = visible;
        }
    }
}

namespace Billing
{
    public static class BillingService
    {
        internal static bool Paid;

        public static void Purchase(string sku, Action<string> onDone)
        {
            onDone(Paid ? null : "The payment for " + sku + " was not completed");
        }

        public static void Restore(Action<string[], string> onDone)
        {
            onDone(new string[0], null);
        }
    }
}
