/*
 * Stand-in for the Facebook SDK's app events: each logged event or purchase is printed to the console.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    /// <summary>
    /// Unlike the Facebook SDK, which sends logged events and purchases to Facebook, this stub only
    /// prints them and keeps them in Logged.
    /// </summary>
    public static class AppEventName
    {
        public const string SpentCredits = "fb_mobile_spent_credits";
        public const string InitiatedCheckout = "fb_mobile_initiated_checkout";
    }

    public static class FB
    {
        /// <summary>Every event logged so far, as printed.</summary>
        public static readonly List<string> Logged = new List<string>();

        private static void Print(string line)
        {
            Logged.Add(line);
            Console.WriteLine(line);
        }

        private static string Format(Dictionary<string, object> parameters)
        {
            return parameters == null ? "" : string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value));
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Print("FB event " + logEvent + " " + valueToSum + " {" + Format(parameters) + "}");
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Print("FB purchase " + logPurchase + " " + currency + " {" + Format(parameters) + "}");
        }
    }
}
