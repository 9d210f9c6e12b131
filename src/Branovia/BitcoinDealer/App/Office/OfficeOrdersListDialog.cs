/*
 * Lets the player buy orders and open finished deliveries. Start refreshes the orders through
 * OfficeUtils and then builds one list with pending packages first and open orders after, each
 * sorted by farm type. It also loads the order slots that link them. Buying charges the price,
 * turns the order into a timed package and moves its slot from the order id to the package id.
 * Opening a delivered package frees the slot and adds its farms to the inventory.
 */
using UnityEngine;

using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Common;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.DropJump.App.Products;
using Branovia.BitcoinDealer.App.Currencies;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.Library.Common;

namespace Branovia.BitcoinDealer.App.Office
{
	public class OfficeOrdersListDialog : Dialog, TypedListView.IListAdapter
	{
		[SerializeField]
		TypedListView _listView;

		List<OfficeOrderSlotState> _slotStates;
		List<object> _data;

		FarmSpritesContainer _farmSpritesContainer;

		void Awake()
		{
			_farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
		}
		protected override void Start()
		{
			base.Start();
			OfficeUtils.UpdateOrdersData();
			SetupData();
			_listView.SetAdapter(this);
		}

		void SetupData()
		{
			_data = new List<object>();
			// Packages come before orders; view type 0 is an order row and 1 is a package row.
			_data.AddRange(OfficeUtils.GetPackages().OrderBy(op => op.FarmType));
			_data.AddRange(OfficeUtils.GetOrderDatas().OrderBy(ood => ood.FarmType));
			_slotStates = OfficeUtils.GetOrderSlotStates();
		}

		public int GetItemsCount()
		{
			return _data.Count;
		}

		public int GetViewTypeNumber(int position)
		{
			if (_data[position] is OfficeOrderData)
			{
				return 0;
			}
			else if (_data[position] is OfficePackage)
			{
				return 1;
			}
			return -1;
		}

		public void SetupView(int position, int type, GameObject itemObject)
		{
			switch (type)
			{
				case 0:
					{
						itemObject.GetComponent<OfficeOrderListView>().Setup(_farmSpritesContainer, (OfficeOrderData)_data[position], OnOrderClicked);
						break;
					}
				case 1:
					{
						itemObject.GetComponent<OfficePackageListView>().Setup(_farmSpritesContainer, (OfficePackage)_data[position], OnOpenClicked);
						break;
					}
			}
		}

		void OnOrderClicked(OfficeOrderListView view, OfficeOrderData orderData)
		{
			// GetPrice verifies the price hash and throws if it was altered.
			var maxPrice = orderData.GetPrice();
			// Money is checked when the row is clicked; the confirm callback then charges the
			// captured price.
			if (CurrencyUtils.GetMoneyCount() >= maxPrice)
			{
				var bitcoinDialogContainer = FindObjectOfType<BitcoinDialogContainer>();
				bitcoinDialogContainer.ShowTwoButtonsDialog("OfficeOrderListDiaog_confirm_title", "OfficeOrderListDiaog_confirm_message", () =>
				{
					// A price of 0 or a farm type of None means a tamper check reset the value, so
					// the purchase stops before any money is taken.
					if (maxPrice == 0 || orderData.GetFarmType() == FarmType.None)
					{
						return;
					}

					CurrencyUtils.AddMoneyCount(-maxPrice);
						var package = OfficeUtils.GetNewPackage(orderData.GetFarmType(), orderData.Count);
					package.SetStartTime(System.DateTime.UtcNow.Ticks);
					OfficeUtils.AddPackage(package);
					OfficeUtils.RemoveOrderData(orderData);

					// First throws if no slot points to this order.
					var slot = _slotStates.First(ss => ss.GetOfficeOrderId() == orderData.Id);
					slot.SetOfficeOrderId(0);
					slot.SetOfficePackageId(package.Id);
					slot.LastUpdateTime = System.DateTime.UtcNow.Ticks;
					OfficeUtils.SaveOrderSlotState(slot);

					StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1);
					Library.Messenger.Broadcast("MessengerKeys_money_count_changed");

					// The package replaces its order at the same index, so the row stays in place
					// and switches to the package layout.
					var itemIndex = _data.IndexOf(orderData);
					_data[itemIndex] = package;
					_listView.OnItemsChanged();
				}, null);
			}
			else
			{
				var bitcoinDialogContainer = FindObjectOfType<BitcoinDialogContainer>();
				bitcoinDialogContainer.ShowToast("Toast_no_enough_money");
			}
		}

		void OnOpenClicked(OfficePackageListView view, OfficePackage package)
		{
			var curTime = System.DateTime.UtcNow.Ticks;
			Debug.Log("[OPLD] OnOpenClicked : " + package.GetStartTime() + "; " + package.GetDuration() + "; " + curTime);
			// Times are UtcNow ticks; the package opens only once start plus duration has passed,
			// otherwise the click does nothing.
			if (package.GetStartTime() + package.GetDuration() <= curTime)
			{
				OfficeUtils.RemovePackage(package);

				var slot = _slotStates.First(ss => ss.GetOfficePackageId() == package.Id);
				slot.SetOfficeOrderId(0);
				slot.SetOfficePackageId(0);
				slot.LastUpdateTime = System.DateTime.UtcNow.Ticks;
				OfficeUtils.SaveOrderSlotState(slot);

				OfficeUtils.AppendFarmsCount(package.GetFarmType(), package.GetCount());

				// Opening removes a row, so the whole list is rebuilt rather than patched.
				SetupData();
				_listView.OnItemsChanged();

				StaticContainer.SoundPlayer.PlaySound("20_package_open", 1);
			}
		}
	}
}
