/*
 * Tracks the total power draw of switched-on farms, separately for home slots and storage slots,
 * and turns it into metered usage. The farm lifecycle callbacks adjust the running micro-watt
 * totals. OnLoadingCompleted reads the saved update times and books the usage since then, and
 * OnUpdate repeats this about every 2.5 seconds using the game timer. A counter's update time
 * moves forward only when usage was booked or its draw is zero, so short intervals add up instead
 * of being lost to truncation.
 */
using Branovia.BitcoinDealer.Library.Data;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Farming
{
	public class FarmElectricityHelper
	{
		private long _homeElectricityConsumption;
		private long _homeElectricityUpdateTime;
		
		private long _storageElectricityConsumption;
		private long _storageElectricityUpdateTime;

		private float _electricityUpdateTimer;

		/// <summary>
		/// Resets only the draw totals; the update times are left as they are.
		/// </summary>
		public void Clear()
		{
			_homeElectricityConsumption = 0;
			_storageElectricityConsumption = 0;
		}

		public void OnFarmLoaded(int slot, FarmTypeItem farmTypeItem, bool on)
		{
			if (on)
			{
				ChangeElectricityUsage(slot, true, farmTypeItem);
			}
		}

		public void OnFarmRemoved(int slot, FarmTypeItem farmTypeItem, bool on)
		{
			if (on)
			{
				ChangeElectricityUsage(slot, false, farmTypeItem);
			}
		}

		public void OnFarmAdded(int slot, FarmTypeItem farmTypeItem, bool on)
		{
			if (on)
			{
				ChangeElectricityUsage(slot, true, farmTypeItem);
			}
		}

		public void OnFarmSwitchedOff(int slot, FarmTypeItem farmTypeItem)
		{
			ChangeElectricityUsage(slot, false, farmTypeItem);
		}

		public void OnFarmSwitchedOn(int slot, FarmTypeItem farmTypeItem)
		{
			ChangeElectricityUsage(slot, true, farmTypeItem);
		}

		public void OnLoadingCompleted()
		{
			_homeElectricityUpdateTime = ElectricityUtils.GetUpdateTime(ElectricityUtils.CounterType.Home);
			_storageElectricityUpdateTime = ElectricityUtils.GetUpdateTime(ElectricityUtils.CounterType.Storage);

			UpdateElectricityUsage();
		}

		private void ChangeElectricityUsage(int slot, bool sign, FarmTypeItem farmTypeItem)
		{
			if (farmTypeItem == null)
			{
				return;
			}
			
			// Turning a farm on adds its draw and turning it off subtracts it, so the totals stay
			// correct only if the on and off callbacks arrive in matching pairs.
			var delta = farmTypeItem.PowerConsumptionMicroW.Value * (sign ? 1 : -1);

			if (FarmUtils.IsHome(slot))
			{
				_homeElectricityConsumption += delta;
			}
			else
			{
				_storageElectricityConsumption += delta;
			}
		}

		public void OnUpdate()
		{
			if ((_electricityUpdateTimer += Time.deltaTime) > 2.5f) // Every 2.5 sec
			{
				UpdateElectricityUsage();
			}
		}

		private void UpdateElectricityUsage()
		{
			var nowGameTime = BitcoinStaticContainer.FarmTimeKeeper.GetGameTimer();
			
			if (UpdateElectricityUsage(nowGameTime, _homeElectricityUpdateTime, _homeElectricityConsumption, ElectricityUtils.CounterType.Home))
			{
				_homeElectricityUpdateTime = nowGameTime;
			}
			
			if (UpdateElectricityUsage(nowGameTime, _storageElectricityUpdateTime, _storageElectricityConsumption, ElectricityUtils.CounterType.Storage))
			{
				_storageElectricityUpdateTime = nowGameTime;
			}

			_electricityUpdateTimer = 0;
		}

		private bool UpdateElectricityUsage(long nowGameTime, long updateTime, long electricityConsumtion, ElectricityUtils.CounterType counterType)
		{
			var timeDelta = nowGameTime - updateTime;
			// Multiplies the game-time delta by the draw, divides by 3.6 × 10^10 and truncates.
			// Example: a delta of 36,000,000,000 at a draw of 1,000,000 books 1,000,000.
			var usedElectricity = (long)(timeDelta / 36_000_000_000d * electricityConsumtion);

			if (usedElectricity > 0)
			{
				ElectricityUtils.AddUsedCount(counterType, usedElectricity);
			}

			// When the draw is positive but the booked amount truncates to zero, the old update
			// time is kept, so the next call measures a longer interval.
			if (usedElectricity > 0 || electricityConsumtion == 0)
			{
				ElectricityUtils.SetUpdateTime(counterType, nowGameTime);

				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Uses the same formula to subtract usage for a span of delta at this farm's draw, from
		/// the counter that the slot belongs to.
		/// </summary>
		public void CompensateBrokenUsage(int slot, FarmTypeItem farmTypeItem, long delta)
		{
			var counterType = FarmUtils.IsHome(slot) ? 
				ElectricityUtils.CounterType.Home : ElectricityUtils.CounterType.Storage;
			
			var usedElectricity = (long)(delta / 36_000_000_000d * farmTypeItem.PowerConsumptionMicroW.Value);
				
			ElectricityUtils.AddUsedCount(counterType, -usedElectricity);
		}
	}
}
