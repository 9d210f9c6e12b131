/*
 * Lists the available mail orders and handles buying one. Start first tops up the orders through
 * PostUtils, then reads them and attaches this dialog as the list adapter, using one row type for
 * every order. Buying checks the balance and asks for confirmation. It then charges the price,
 * creates and stores a package stamped with the current UTC ticks, plays a sound, notifies money
 * listeners and the task controller, and removes the order from both the list and PostUtils.
 */
using System.Collections.Generic;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.App.Tasks;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.DropJump.App.Products;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcPostOrdersListDialog : Dialog, OptimizedTypedListView.IListAdapter
	{
		[SerializeField] private OptimizedTypedListView _ordersList;

		private List<OrderData> _orderDatas;

		private FarmSpritesContainer _farmSpritesContainer;
		
		private void Awake()
		{
			_farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
		}

		protected override void Start()
		{
			base.Start();

			PostUtils.AddOrdersIfNeeded();
			_orderDatas = PostUtils.GetOrderDatas();

			_ordersList.SetAdapter(this);
		}

		public int GetItemsCount()
		{
			return _orderDatas.Count;
		}

		public int GetViewTypeNumber(int position)
		{
			return 0;
		}

		public void SetupView(int position, int type, GameObject itemObject)
		{
			itemObject.GetComponent<PcPostOrderListView>().Setup(_farmSpritesContainer, _orderDatas[position], OnOrderClicked);
		}
		
		private void OnOrderClicked(PcPostOrderListView view, OrderData orderData)
		{
			long price = orderData.GetPrice();
			// The price is read once here, and that same value is compared with the balance and
			// later charged inside the confirm callback.
			if (Currencies.CurrencyUtils.GetMoneyCount() >= price)
			{
				FindObjectOfType<BitcoinDialogContainer>()
					.ShowTwoButtonsDialog("OrdersPcList_confirm_title", "OrdersPcList_confirm_message", () =>
					{
						// A zero price or a farm type of None ends the confirmation without
						// charging or creating anything.
						if (price == 0 || orderData.GetFarmType() == Farming.FarmType.None)
						{
							return;
						}
						
						Currencies.CurrencyUtils.AddMoneyCount(-price);
						
						Post.Package package = PostUtils.GetNewPackage(orderData.GetFarmType());
						package.SetStartTime(System.DateTime.UtcNow.Ticks);
						PostUtils.AddPackage(package);
					
						StaticContainer.SoundPlayer.PlaySound("18_money_spend");
						Messenger.Broadcast("MessengerKeys_money_count_changed");
						
						FindObjectOfType<TaskController>().OnPackageOrdered(package);

						// The index is taken before removal so the list view knows which row went
						// away.
						int position = _orderDatas.IndexOf(orderData);
						_orderDatas.Remove(orderData);
						PostUtils.RemoveOrderData(orderData);
						_ordersList.OnItemRemoved(position);
					});
			}
			else
			{
				FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
			}
		}

	}
}
