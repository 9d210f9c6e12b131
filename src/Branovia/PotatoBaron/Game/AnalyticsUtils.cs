/*
 * Reports game events to Facebook's app events SDK: farm purchases with in-game money, openings of
 * the rate prompt, task completions, starts of premium checkout, and premium purchases. Each
 * method builds a parameter dictionary and passes it to FB.LogAppEvent or FB.LogPurchase, so the
 * SDK must be initialized before these are called.
 */
using Branovia.BitcoinDealer.App;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Tasks;
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.PotatoBaron.Game
{
	public static class AnalyticsUtils
	{
		public static void SendInGamePurchase(InventoryFarm farm)
		{
			var param = new Dictionary<string, object>()
			{
				{ "purchase_name", farm.FarmType.ToString() }
			};
			// The farm's price is the summed value, and the farm type name identifies the
			// purchase.
			FB.LogAppEvent(AppEventName.SpentCredits, valueToSum: farm.Price, parameters: param); 
		}
		
		public static void SendRateOpened()
		{
			var param = new Dictionary<string, object>();
			FB.LogAppEvent("fb_mobile_rate", valueToSum: 1, parameters: param);
		}
		
		public static void SendTaskCompleted(Task task)
		{
			var param = new Dictionary<string, object>()
			{
				{ "task_name", task.ToString() },
				{ "fb_success", 1 }
			};
			// Task completion is logged under the tutorial-completion event name, with fb_success
			// set to 1 and the task's ToString as its name.
			FB.LogAppEvent("fb_mobile_tutorial_completion", valueToSum: 1, parameters: param);
		}
		
		public static void SendPremPurchaseOpened(PremPurchaseItem item)
		{
			var param = new Dictionary<string, object>()
			{
				{ "purchase_name", item.PremPurchase.ToString() }
			};
			// Converts cents to dollars as a float, so 199 becomes 1.99.
			FB.LogAppEvent(AppEventName.InitiatedCheckout, valueToSum: item.PriceCents / 100f,
			 	parameters: param); 
		}
		
		public static void SendPremPurchase(PremPurchaseItem item)
		{
			var param = new Dictionary<string, object>()
			{
				{ "purchase_name", item.Sku }
			};
			// Casting to float before dividing avoids integer division, so 499 becomes 4.99 rather
			// than 4. The currency is always sent as USD.
			FB.LogPurchase(logPurchase: (float)item.PriceCents / 100, currency: "USD",
			 	parameters: param);
		}
	}
}
