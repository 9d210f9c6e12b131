/*
 * Lists the premium purchases in the shop and starts a store purchase when one is tapped. Start
 * builds the item list from the catalogue order and sorts it by Android price, and the dialog then
 * serves as adapter for a list that asks it for counts, view types and view setup. A successful
 * purchase closes this dialog and opens the completion dialog for the bought item, and a failure
 * shows the store's error as a toast.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.DropJump.App.Products;
using Branovia.PotatoBaron.Game;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.PremShop {
	public class PremPurchasesDialog
		: Dialog, OptimizedTypedListView.IListAdapter {
		[SerializeField] private OptimizedTypedListView _listView;

		private List<PremPurchaseItem> _premPurchaseItems;
		private PremPurchaseSpritesContainer _premPurchaseSpritesContainer;
		private CurrencySpritesContainer _currencySpritesContainer;

		private void Awake() {
			_premPurchaseSpritesContainer = FindObjectOfType<PremPurchaseSpritesContainer>();
			_currencySpritesContainer = FindObjectOfType<CurrencySpritesContainer>();
		}

		protected override void Start() {
			base.Start();

			_premPurchaseItems = PremPurchaseItem.SortedPurchases
				.Select(p => PremPurchaseItem.Items[p])
				.ToList();
			// Ascending by price in cents, so NoAd at 99 comes before Farm3 at 499. List.Sort is
			// not stable, so items with equal prices may not keep the SortedPurchases order.
			_premPurchaseItems.Sort((pp1, pp2) => (int)(pp1.PriceCents - pp2.PriceCents));

			_listView.SetAdapter(this);
		}

		public int GetItemsCount() {
			return _premPurchaseItems.Count;
		}

		public int GetViewTypeNumber(int i) {
			PremPurchaseItem premPurchaseItem = _premPurchaseItems[i];
			return premPurchaseItem is PackPremPurchaseItem &&
				   PremPurchaseItem.PackViewItems.Contains(premPurchaseItem.PremPurchase)
				? 1
				: 0;
		}

		public void SetupView(int position, int type, GameObject itemObject) {
			PremPurchaseItem premPurchaseItem = _premPurchaseItems[position];
			if (type == 1) {
				PackPremPurchaseView packPremPurchaseView = itemObject.GetComponent<PackPremPurchaseView>();
				packPremPurchaseView.SetupSprites(_premPurchaseSpritesContainer);
				packPremPurchaseView.SetupData((PackPremPurchaseItem)premPurchaseItem, (view, ppi) => OnBuyClicked(ppi));
			} else {
				DefaultPremPurchaseView premPurchaseView = itemObject.GetComponent<DefaultPremPurchaseView>();
				premPurchaseView.SetupSprites(_premPurchaseSpritesContainer, _currencySpritesContainer);
				premPurchaseView.SetupData(premPurchaseItem, (view, ppi) => OnBuyClicked(ppi));
			}
		}

		private void OnBuyClicked(PremPurchaseItem premPurchaseItem) {
			AnalyticsUtils.SendPremPurchaseOpened(premPurchaseItem);

			// Buys by the Android SKU; the callback gets an error string, and a null or empty one
			// means success.
			StaticContainer.PremPurchaseHelper.MakePurchase(premPurchaseItem.Sku,
				error => {
					if (string.IsNullOrEmpty(error)) {
						Hide();
						FindObjectOfType<BitcoinDialogContainer>().ShowPremPurchaseCompletedDialog(premPurchaseItem);
						AnalyticsUtils.SendPremPurchase(premPurchaseItem);
					} else {
						FindObjectOfType<BitcoinDialogContainer>().ShowToast("error_format_string", error);
					}
				});
		}
	}
}
