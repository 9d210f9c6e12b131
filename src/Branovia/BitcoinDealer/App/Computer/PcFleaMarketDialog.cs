/*
 * Lists the player's flea market products, with one extra row at the end for adding a new one, and
 * runs the flow for listing and completing sales. Awake loads all farms and saved products and
 * drops any product whose farm no longer exists. The list adapter then builds one product row per
 * product, plus the add row last. Adding goes through the inventory select dialog and then the
 * confirm dialog, and only then does OnYesClicked save a new product. Completing a finished sale
 * deletes both the farm and the product and pays out the product's current price.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.FleaMarket;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.DropJump.App.Products;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Branovia.BitcoinDealer.App.Computer
{
	public class PcFleaMarketDialog : Dialog, OptimizedTypedListView.IListAdapter, SelectInventoryDialog.ICallback
	{
		[SerializeField] private OptimizedTypedListView _fleaMarketList;

		private FarmSpritesContainer _spritesContainer;
		
		private List<InventoryFarm> _farms;
		private List<FleaMarketProduct> _products;

		private void Awake()
		{
			_farms = InventoryUtils.GetAllFarms().ToList();
			
			// Check for bugs
			_products = BitcoinStaticContainer.BitcoinDataHelper.GetFleaMarketProducts();
			// Removes from storage each product whose farm id matches no loaded farm, so stored
			// data agrees with the in-memory list pruned just below.
			foreach (FleaMarketProduct product in _products)
			{
				if (_farms.FirstOrDefault(farm => product.FarmId == farm.Id) == null)
				{
					BitcoinStaticContainer.BitcoinDataHelper.Delete(product);
				}
			}
			_products.RemoveAll(product => _farms.FirstOrDefault(farm => product.FarmId == farm.Id) == null);

			_spritesContainer = FindObjectOfType<FarmSpritesContainer>();
		}

		protected override void Start()
		{
			base.Start();

			_fleaMarketList.SetAdapter(this);
		}

		/// <summary>
		/// The count is one more than the number of products because the last position is the add
		/// row; for example, 3 products give 4 rows, and position 3 is type 1.
		/// </summary>
		public int GetItemsCount()
		{
			return _products.Count + 1;
		}

		public int GetViewTypeNumber(int position)
		{
			return position < _products.Count ? 0 : 1;
		}

		public void SetupView(int position, int type, GameObject itemObject)
		{
			switch (type)
			{
				case 0:
					// The farm is looked up with First, which depends on Awake having removed
					// every product without a matching farm.
					itemObject.GetComponent<PcFleaMarketListView>().Setup(_spritesContainer, _products[position], _farms.First(farm => farm.Id == _products[position].GetFarmId()), OnCompleteClicked);
					break;
				case 1:
					itemObject.GetComponent<PcFleaMarketNewItemListView>().Setup(OnAddClicked);
					break;
			}
		}

		private void OnCompleteClicked(PcFleaMarketListView view, FleaMarketProduct product, InventoryFarm farm)
		{
			// Pays out only once start time plus duration, both in UTC ticks, has passed; a click
			// before that does nothing.
			if (product.GetStartTime() + product.GetDuration() <= DateTime.UtcNow.Ticks)
			{
				InventoryUtils.DeleteFarm(farm);
				BitcoinStaticContainer.BitcoinDataHelper.Delete(product);
				
				// Pays the product's stored price, which PcFleaMarketListView.UpPrice raises over
				// time toward the result price.
				Currencies.CurrencyUtils.AddMoneyCount(product.Price);
			
				// The index is taken before removal so the list view can be told which row went
				// away.
				int position = _products.IndexOf(product);
				_products.Remove(product);

				_fleaMarketList.OnItemRemoved(position);
			
				StaticContainer.SoundPlayer.PlaySound("19_money_get");
				Messenger.Broadcast("MessengerKeys_money_count_changed");
			}
		}

		/// <summary>
		/// Runs from the confirm dialog's yes callback. The same tick value serves as both start
		/// time and price update time, and the price starts at the farm's start price.
		/// </summary>
		public void OnYesClicked(InventoryFarm farm)
		{
			FleaMarketProduct product = new FleaMarketProduct();
			long time = DateTime.UtcNow.Ticks;
			product.SetFarmId(farm.Id);
			product.SetStartTime(time);
			product.SetDuration(FleaMarketUtils.GetDuration(farm));
			product.SetPrice(FleaMarketUtils.GetStartPrice(farm));
			product.SetPriceUpdateTime(time);
			product.SetResultPrice(FleaMarketUtils.GetResultPrice(farm.FarmType));
			
			BitcoinStaticContainer.BitcoinDataHelper.Save(product);
			
			_products.Add(product);
			
			_fleaMarketList.OnItemAdded(_products.Count - 1);
		}

		public void OnAddClicked()
		{
			// Only free farms that are not premium are offered, and an empty second list is
			// passed, so nothing starts out selected.
			List<InventoryFarm> freeFarms = InventoryUtils.GetFreeFarms().Where(f => !PremPurchaseUtils.IsFarmPrem(f.FarmType)).ToList();
			
			Object.FindObjectOfType<BitcoinDialogContainer>().ShowInventorySelectDialog(freeFarms, new List<InventoryFarm>(), this);
		}
		
		public void OnSelectClicked(SelectInventoryDialog dialog, InventoryFarm farm)
		{
			FindObjectOfType<BitcoinDialogContainer>().ShowPcFleaMarketConfirmDialog(_spritesContainer, farm, () => OnYesClicked(farm));
		}

		public void OnDeselectClicked(SelectInventoryDialog dialog, InventoryFarm farm)
		{
		}
	}
}
