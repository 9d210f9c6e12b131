/*
 * Persists one owned farm: its type, price and currency, a remaining work budget, the start time
 * of its current run, accumulated working time and a normal-duration flag. Hashed fields are
 * written through Set or Add methods that store an MD5 hash beside the value. They are read
 * through Get methods that run CheckValue first, and a mismatch resets the field, saves the record
 * and throws. The hash string includes Id and FarmType, so both must be set before any other
 * hashed value. Changing FarmType leaves every nonzero value hashed under the old type failing its
 * check.
 */
using System;
using SimpleSQL;
using net.branovia.miner.Helpers;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.PremShop;

namespace Branovia.BitcoinDealer.App.DataSaving
{
	public class InventoryFarm
	{
		[PrimaryKey]
		public int Id { get; set; }
		public FarmType FarmType { get; set; }
		public string FarmTypeHash { get; set; }
		public long WorkingTimeLeft { get; set; }
		public string WorkingTimeLeftHash { get; set; }
		public long StartTime { get; set; }
		public string StartTimeHash { get; set; }
		public long Price { get; set; }
		public string PriceHash { get; set; }
		public Currency Currency { get; set; }
		public string CurrencyIdHash { get; set; }
		public long MoneyEarned { get; set; }
		public long TimeInWork { get; set; }
		public long NormalDuration { get; set; }
		public string NormalDurationHash { get; set; }

		public bool IsWorking()
		{
			// A nonzero start time marks a running farm; reading it verifies its hash.
			return GetStartTime() > 0;
		}

		public bool IsConsumeElectricity()
		{
			// WorkingTimeLeft is read here without a hash check, while the start time is checked
			// through IsWorking.
			return IsWorking() && WorkingTimeLeft > 0;
		}

		public FarmType GetFarmType()
		{
			CheckValue((int)FarmType, FarmTypeHash, delegate { ResetFarmType(); });
			return FarmType;
		}

		public FarmType SetFarmType(FarmType farmType)
		{
			FarmType = farmType;
			FarmTypeHash = HashHelper.GetHash(GetStringForHash((int)FarmType));
			return FarmType;
		}

		private void ResetFarmType()
		{
			FarmType = FarmType.None;
		}

		public long GetStartTime()
		{
			CheckValue(StartTime, StartTimeHash, delegate { ResetStartTime(); });
			return StartTime;
		}

		public long SetStartTime(long startTime)
		{
			// The old start time is verified before being overwritten, so a corrupted stored value
			// throws even when a new one is being written.
			var oldStartTime = GetStartTime();
			StartTime = startTime;
			StartTimeHash = HashHelper.GetHash(GetStringForHash(StartTime));
            
			return StartTime;
		}

		private void ResetStartTime()
		{
			StartTime = 0;
		}

		public long GetWorkingMoneyLeft()
		{
			// With endless working money the fixed WorkingMoney of the farm type is returned, and
			// the stored field is neither read nor checked.
			if (HasEndlessWorkingMoney())
				return FarmTypeItem.Items[FarmType].WorkingMoney.Value;
            
			CheckValue(WorkingTimeLeft, WorkingTimeLeftHash, delegate { ResetWorkingMoneyLeft(); });
			return WorkingTimeLeft;
		}

		public long AddWorkingMoneyLeft(long money)
		{
			if (HasEndlessWorkingMoney())
				return FarmTypeItem.Items[FarmType].WorkingMoney.Value;
            
			CheckValue(WorkingTimeLeft, WorkingTimeLeftHash, delegate { ResetWorkingMoneyLeft(); });
			// Negative amounts spend the budget and the result is clamped at zero, e.g. 30 plus
			// -50 stores 0; the hash is then computed for the clamped value.
			WorkingTimeLeft += money;
			if (WorkingTimeLeft < 0)
				WorkingTimeLeft = 0;
			WorkingTimeLeftHash = HashHelper.GetHash(GetStringForHash(WorkingTimeLeft));
			return WorkingTimeLeft;
		}

		public void SetWorkingMoneyLeft(long money)
		{
			// With endless working money the stored value stays untouched.
			if (HasEndlessWorkingMoney())
				return;
            
			WorkingTimeLeft = money;
			if (WorkingTimeLeft < 0)
				WorkingTimeLeft = 0;
                
			WorkingTimeLeftHash = HashHelper.GetHash(GetStringForHash(WorkingTimeLeft));
		}

		private void ResetWorkingMoneyLeft()
		{
			WorkingTimeLeft = 0;
		}
        
		private bool HasEndlessWorkingMoney()
		{
			// FarmType is read directly here, without its hash check.
			return BitcoinStaticContainer.PremFeaturesState.HasPurchase(PremPurchase.FarmDurability) ||
				FarmType == FarmType.PremType1 ||
				FarmType == FarmType.PremType2 ||
				FarmType == FarmType.PremType3;
		}

		public long GetTimeInWork(long nowGameTime)
		{
			// Adds the running stretch since StartTime only while the farm has both a start time
			// and budget left, clamping a future start to zero. Example: TimeInWork 100, StartTime
			// 1000 and now 1500 give 600.
			if (StartTime > 0 && WorkingTimeLeft > 0)
				return TimeInWork + Math.Max(0, nowGameTime - StartTime);

			return TimeInWork;
		}
        
		public void AddTimeInWork(long timeToAdd)
		{
			// TimeInWork and MoneyEarned carry no hash and are never checked.
			TimeInWork += timeToAdd;
		}

		public long GetPrice()
		{
			CheckValue(Price, PriceHash, delegate { ResetPrice(); });
			return Price;
		}

		public long SetPrice(long price)
		{
			Price = price;
			PriceHash = HashHelper.GetHash(GetStringForHash(Price));
			return Price;
		}

		private void ResetPrice()
		{
			Price = 0;
		}

		public Currency GetCurrency()
		{
			CheckValue((int)Currency, CurrencyIdHash, delegate { ResetCurrencyId(); });
			return Currency;
		}

		public Currency SetCurrency(Currency currency)
		{
			Currency = currency;
			CurrencyIdHash = HashHelper.GetHash(GetStringForHash((int)Currency));
			return Currency;
		}

		private void ResetCurrencyId()
		{
			Currency = Currency.None;
		}
		
		public bool IsNormalDuration()
		{
			CheckValue(NormalDuration, NormalDurationHash, delegate { ResetNormalDuration(); });
			return NormalDuration > 0;
		}

		public void SetNormalDuration(bool normalDuration)
		{
			// Stored as 0 or 1 so the flag uses the same long-valued hash scheme as the other
			// fields.
			NormalDuration = normalDuration ? 1 : 0;
			NormalDurationHash = HashHelper.GetHash(GetStringForHash(NormalDuration));
		}

		private void ResetNormalDuration()
		{
			NormalDuration = 0;
		}

		private void CheckValue(long value, string hash, ResetValueHandler resetValueHandler)
		{
			// Zero always passes, so a field reset to 0 reads back without error.
			if (value == 0)
				return;
			
			if (HashHelper.GetHash(GetStringForHash(value)).Equals(hash))
				return;

			// Value is corrupted
			var temp_ch = HashHelper.GetHash(GetStringForHash(value));
			
			// Reset state
			resetValueHandler();
			
			// Save state
			BitcoinStaticContainer.BitcoinDataHelper.Save(this);
			
			throw new System.SystemException("[ERROR] Value corrupted : v=" + value + "; h="+ hash + "; ch=" + temp_ch + ";");
		}

		private delegate void ResetValueHandler();
        
		private string GetStringForHash(long value)
		{
			// Example: Id 3, FarmType PremType1 and value 500 give
			// "3_InventoryFarm_PremType1_500", with the enum contributing its name.
			return Id + "_" + GetType().Name + "_" + FarmType + "_" + value;
		}

		public override string ToString()
		{
			// Includes only the id, the type and the work budget with their hashes.
			return base.ToString()
				+ " | " + Id
				+ " | " + FarmType
				+ " | " + FarmTypeHash
				+ " | " + WorkingTimeLeft
				+ " | " + WorkingTimeLeftHash;
		}
	}
}
