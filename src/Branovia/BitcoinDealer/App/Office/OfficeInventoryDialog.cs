/*
 * Shows the player's hardware per farm type. For every FarmType value it combines the owned farm
 * count from OfficeUtils with the summed counts of pending packages, and keeps only types where
 * either is positive. The rows are served to an OptimizedTypedListView through the adapter
 * interface and drawn by OfficeInventoryView. Awake finds the sprite container before Start builds
 * the list.
 */
using UnityEngine;
using UnityEngine.UI;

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
	/// <summary>
	/// Immutable row holding the owned count and the count still in transit for one farm type.
	/// </summary>
	public class OfficeInventoryData
	{
		FarmType _farmType;
		long _count, _orderedCount;

		public OfficeInventoryData(FarmType farmType, long count, long orderedCount)
		{
			_farmType = farmType;
			_count = count;
			_orderedCount = orderedCount;
		}

		public FarmType FarmType
		{

			get {
				return _farmType;
			}
		}
		public long Count
		{

			get {
				return _count;
			}
		}
		public long OrderedCount
		{

			get {
				return _orderedCount;
			}
		}
	}

	public class OfficeInventoryDialog : Dialog, OptimizedTypedListView.IListAdapter
	{
		[SerializeField]
		OptimizedTypedListView _packagesList;

		List<OfficeInventoryData> _datas;

		FarmSpritesContainer _farmSpritesContainer;

		void Awake() {
			_farmSpritesContainer = FindObjectOfType<FarmSpritesContainer>();
		}
		protected override void Start()
		{
			base.Start();

			_datas = new List<OfficeInventoryData>();

			var packages = OfficeUtils.GetPackages();

			foreach (FarmType farmType in System.Enum.GetValues(typeof(FarmType)).Cast<FarmType>())
			{
				var farmsCount = OfficeUtils.GetFarmsCount(farmType);
				// Example: two pending packages of this type with counts 5 and 3 give 8, so with 4
				// owned farms the row is (4, 8).
				var packagesFarmsCount = packages.Where(op => op.FarmType == farmType).Sum(op => op.Count);
				if (farmsCount > 0 || packagesFarmsCount > 0)
				{
					_datas.Add(new OfficeInventoryData(farmType, farmsCount, packagesFarmsCount));
				}
			}

			_packagesList.SetAdapter(this);
		}

		public int GetItemsCount()
		{
			return _datas.Count;
		}

		public int GetViewTypeNumber(int position)
		{
			// All rows share one layout.
			return 0;
		}

		public void SetupView(int position, int type, GameObject itemObject)
		{
			itemObject.GetComponent<OfficeInventoryView>().Setup(_farmSpritesContainer, _datas[position]);
		}
	}
}
