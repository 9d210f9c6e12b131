/*
 * Picks a colour for a bank rate by comparing it with the real rate, on a scale running from red
 * through orange, yellow and lime to green. The thresholds depend on the player's wealth, meaning
 * cash plus bank money. Wealth is split into three bands at 50000 and 100000.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Exchange
{
	public class ExchangeUtils
	{
		private static readonly Color RedRateColor = ViewUtils.ConvertRgbaHexColor(0xD14354FF);
		private static readonly Color OrangeRateColor = ViewUtils.ConvertRgbaHexColor(0xFF9A18FF);
		private static readonly Color YellowRateColor = ViewUtils.ConvertRgbaHexColor(0xFFD324FF);
		private static readonly Color LimeRateColor = ViewUtils.ConvertRgbaHexColor(0xB8AA09FF);
		private static readonly Color GreenRateColor = ViewUtils.ConvertRgbaHexColor(0x56AE36FF);
		
		/// <summary>
		/// When selling, a higher offered rate is better, so the colour moves toward green as
		/// sellRate rises past realRate. Example with wealth under 50000 and realRate 1000: a
		/// sellRate of 975 is above 970 but not above 990, so it is orange; 1040 is above 1030, so
		/// it is green.
		/// </summary>
		public static Color GetSellTextColor(long realRate, long sellRate)
		{
			var count = CurrencyUtils.GetMoneyCount() + CurrencyUtils.GetBankMoneyCount();
			
			// This band is strictly below 50000, whereas GetBuyTextColor puts exactly 50000 in its
			// lowest band.
			if (count < 50000)
			{
				if (sellRate <= realRate * 0.97f)
				{
					return RedRateColor;
				}
				
				if (sellRate <= realRate * 0.99f)
				{
					return OrangeRateColor;
				}
				
				if (sellRate <= realRate * 1.01f)
				{
					return YellowRateColor;
				}
				
				if (sellRate <= realRate * 1.03f)
				{
					return LimeRateColor;
				}
				
				return GreenRateColor;
			}
			
			if (count <= 100000)
			{
				if (sellRate <= realRate * 0.96f)
				{
					return RedRateColor;
				}
				
				if (sellRate <= realRate * 0.98f)
				{
					return OrangeRateColor;
				}
				
				if (sellRate <= realRate * 1)
				{
					return YellowRateColor;
				}
				
				if (sellRate <= realRate * 1.02f)
				{
					return LimeRateColor;
				}
				
				return GreenRateColor;
			}
			
			// > 100000
			if (sellRate <= realRate * 0.96f)
			{
				return RedRateColor;
			}
				
			if (sellRate <= realRate * 0.97f)
			{
				return OrangeRateColor;
			}
				
			if (sellRate <= realRate * 0.99f)
			{
				return YellowRateColor;
			}
				
			if (sellRate <= realRate * 1)
			{
				return LimeRateColor;
			}
				
			return GreenRateColor;
		}
		
		/// <summary>
		/// When buying, a lower rate is better, so the colour runs from green near realRate to red
		/// as buyRate rises. The two lower bands share identical thresholds, and above 100000 each
		/// threshold rises by 0.01. Example with realRate 1000 and buyRate 1020: in the lower bands
		/// it is past 1016 but within 1024, so it is yellow; above 100000 it is past 1018 but
		/// within 1026, so it is lime.
		/// </summary>
		public static Color GetBuyTextColor(long realRate, long buyRate)
		{
			var count = CurrencyUtils.GetMoneyCount() + CurrencyUtils.GetBankMoneyCount();
			
			if (count <= 50000)
			{
				if (buyRate <= realRate * 1.008f)
				{
					return GreenRateColor;
				}
				
				if (buyRate <= realRate * 1.016f)
				{
					return LimeRateColor;
				}
				
				if (buyRate <= realRate * 1.024f)
				{
					return YellowRateColor;
				}
				
				if (buyRate <= realRate * 1.032f)
				{
					return OrangeRateColor;
				}
				
				return RedRateColor;
			}
			
			if (count <= 100000)
			{
				if (buyRate <= realRate * 1.008f)
				{
					return GreenRateColor;
				}
				
				if (buyRate <= realRate * 1.016f)
				{
					return LimeRateColor;
				}
				
				if (buyRate <= realRate * 1.024f)
				{
					return YellowRateColor;
				}
				
				if (buyRate <= realRate * 1.032f)
				{
					return OrangeRateColor;
				}
				
				return RedRateColor;
			}
			
			// > 100000
			if (buyRate <= realRate * 1.018f)
			{
				return GreenRateColor;
			}
				
			if (buyRate <= realRate * 1.026f)
			{
				return LimeRateColor;
			}
				
			if (buyRate <= realRate * 1.034f)
			{
				return YellowRateColor;
			}
				
			if (buyRate <= realRate * 1.042f)
			{
				return OrangeRateColor;
			}
				
			return RedRateColor;
		}
	}
}
