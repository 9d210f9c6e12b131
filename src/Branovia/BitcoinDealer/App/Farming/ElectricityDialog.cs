/*
 * Shows an electricity bill for one counter and takes payment from cash. Setup must run before the
 * dialog is shown: it records the unpaid micro-watt-hours and prints the previous and current
 * readings, the consumption, the unit price and the total. In forced mode the dialog cannot be
 * closed, and Pay charges as much as cash covers, which may be only part of the bill. Otherwise
 * Pay needs the full price. A successful payment moves units from the used counter to the paid
 * counter.
 */
using System;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.Utils;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Farming
{
	public class ElectricityDialog : Dialog
	{
		[SerializeField] private LocalizedText _prevValueText;
		[SerializeField] private LocalizedText _currValueText;
		[SerializeField] private LocalizedText _consumedText;
		[SerializeField] private LocalizedText _costText;
		[SerializeField] private LocalizedText _payForMonthText;
		[SerializeField] private LocalizedText _summText;
		[SerializeField] private Button _cancelButton;
		[SerializeField] private Button _payButton;

		private ObusfactedLong _countToPayMicroWH;
		private ElectricityUtils.CounterType _counterType;
		private bool _forced;

		protected override void Start()
		{
			base.Start();

			_cancelButton.onClick.AddListener(Hide);
			_payButton.onClick.AddListener(Pay);
		}
		
		public void Setup(ElectricityUtils.CounterType counterType, bool forced)
		{
			_counterType = counterType;
			_forced = forced;

			// Forced mode hides both ways out, and Hide also refuses to close while _forced is
			// set.
			_closeButton.gameObject.SetActive(!forced);
			_cancelButton.gameObject.SetActive(!forced);
			
			// Stored counts are in micro units. Dividing by MicroInOne (10^6) gives whole units,
			// and integer division drops the remainder.
			_prevValueText.SetText("ElectricityDialog_w_format", ElectricityUtils.GetPaidCount(_counterType) 
			                                                     / ElectricityUtils.MicroInOne);

			// The bill is a snapshot taken here, so usage added later is not charged until Setup
			// runs again.
			_countToPayMicroWH = new ObusfactedLong(ElectricityUtils.GetUsedCountMicroWH(_counterType));

			_currValueText.SetText("ElectricityDialog_w_format", (ElectricityUtils.GetPaidCount(_counterType)
			                                                      + _countToPayMicroWH.Value) 
			                                                     / ElectricityUtils.MicroInOne);
			Debug.Log("[ElectricityDialog] Start : " + (ElectricityUtils.GetPaidCount(_counterType)
			                                                      / ElectricityUtils.MicroInOne) + "; " + 
			          ((ElectricityUtils.GetPaidCount(_counterType)
			            + _countToPayMicroWH.Value) 
			           / ElectricityUtils.MicroInOne) + "; " + _countToPayMicroWH.Value);

			_consumedText.SetText("ElectricityDialog_w_format", _countToPayMicroWH.Value / ElectricityUtils.MicroInOne);
			_costText.SetText("money_format", ElectricityUtils.GetPriceForKWH(_counterType));
            
			_payForMonthText.SetText("money_format", CalculatePrice(_countToPayMicroWH.Value));
			_summText.SetText("money_format", CalculatePrice(_countToPayMicroWH.Value));
		}

		public override void Hide()
		{
			if (!_forced)
			{
				base.Hide();
			}
		}

		/// <summary>
		/// Multiplies the price per kWh by the micro-watt-hours, divides by MicroInKilo (10^9) in
		/// double, and passes the result to MathA.Round. Example: at price 2 and 1,500,000,000 µWh,
		/// 2 × 1.5e9 / 1e9 = 3.
		/// </summary>
		private long CalculatePrice(long electricityMicroWH)
		{
			return MathA.Round(ElectricityUtils.GetPriceForKWH(_counterType) * electricityMicroWH / (double) ElectricityUtils.MicroInKilo);
		}

		private void Pay()
		{
			if (_forced)
			{
				// Works out how many µWh the cash covers: money / price with integer division,
				// times 10^9. Example: 7 money at price 2 gives 3 × 10^9, dropping the fractional
				// unit. Negative cash makes this negative, and then the whole bill is charged.
				var electricityCanBePaidMicroWH = CurrencyUtils.GetMoneyCount()
				                                  / ElectricityUtils.GetPriceForKWH(_counterType)
				                                  * ElectricityUtils.MicroInKilo;
				if (electricityCanBePaidMicroWH < 0)
				{
					electricityCanBePaidMicroWH = _countToPayMicroWH.Value;
				}

				// Pays the smaller of the bill and what the cash covers, so after a partial
				// payment the rest stays in the used counter.
				var electricityCanBePaidRealMicroWH =
					Math.Min(_countToPayMicroWH.Value, electricityCanBePaidMicroWH);

				var price = CalculatePrice(electricityCanBePaidRealMicroWH);
				
				CurrencyUtils.AddMoneyCount(-price);
				ElectricityUtils.AddUsedCount(_counterType, -electricityCanBePaidRealMicroWH);
				ElectricityUtils.AddPaidCount(_counterType, electricityCanBePaidRealMicroWH);


				// Only a full payment resets the last-pay time, so a partial payment leaves the
				// forced-payment interval running.
				if (_countToPayMicroWH.Value == electricityCanBePaidRealMicroWH)
				{
					ElectricityUtils.SetLastPayTime(_counterType, DateTime.UtcNow.Ticks);
				}

				if (price > 0)
				{
					StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1f);

					Messenger.Broadcast("MessengerKeys_money_count_changed");
				}

				// Clearing _forced lets the Hide call below actually close the dialog.
				if (_forced)
				{
					_forced = false;
				}

				Hide();
			}
			else
			{
				var price = CalculatePrice(_countToPayMicroWH.Value);

				// A price of zero or less shows a toast and leaves every counter untouched.
				if (price <= 0)
				{
					FindObjectOfType<BitcoinDialogContainer>().ShowToast("ElectricityDialog_nothing_to_pay");

					return;
				}

				// Outside forced mode the cash must cover the full price; partial payment is not
				// possible.
				if (CurrencyUtils.GetMoneyCount() >= price)
				{
					Debug.Log("[ElectricityDialog] Pay (free) : " + price + "; " + _countToPayMicroWH.Value + "; ");
					CurrencyUtils.AddMoneyCount(-price);
					ElectricityUtils.AddUsedCount(_counterType, -_countToPayMicroWH.Value);
					ElectricityUtils.AddPaidCount(_counterType, _countToPayMicroWH.Value);

					ElectricityUtils.SetLastPayTime(_counterType, DateTime.UtcNow.Ticks);
					
					StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1f);

					Messenger.Broadcast("MessengerKeys_money_count_changed");

					Hide();
				}
				else
				{
					FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
				}
			}
		}
	}
}
