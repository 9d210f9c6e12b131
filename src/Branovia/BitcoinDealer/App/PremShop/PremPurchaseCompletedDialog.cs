/*
 * Shows the confirmation after a premium purchase. Setup picks the purchase's icon and name, then
 * shows either a plain description or, for farm purchases, a farm description, a characteristics
 * line and a list of currency icons. Awake must run before Setup, because it looks up the two
 * sprite containers that Setup and SetupView read. For farm purchases the dialog acts as its own
 * list adapter, so the list reads the stored farm type item through GetItemsCount and SetupView.
 */
using System.Collections;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.PremShop {
	public class PremPurchaseCompletedDialog
		: Dialog, ListView.IListAdapter {
		[SerializeField] private Image _iconImage;
		[SerializeField] private LocalizedText _titleText;
		[SerializeField] private LocalizedText _descriptionText;
		[SerializeField] private LocalizedText _farmDescriptionText;
		[SerializeField] private LocalizedText _farmCharsText;
		[SerializeField] private ListView _farmCurrenciesList;
		[SerializeField] private Button _okButton;

		private PremPurchaseSpritesContainer _premPurchaseSpritesContainer;
		private CurrencySpritesContainer _currencySpritesContainer;

		private FarmTypeItem _farmTypeItem;

		private void Awake() {
			_premPurchaseSpritesContainer = FindObjectOfType<PremPurchaseSpritesContainer>();
			_currencySpritesContainer = FindObjectOfType<CurrencySpritesContainer>();

			_okButton.onClick.AddListener(Hide);
		}

		public void Setup(PremPurchaseItem premPurchaseItem) {
			_iconImage.sprite = _premPurchaseSpritesContainer.GetSprite(premPurchaseItem.PremPurchase);
			// Sizing is deferred to a coroutine, so the icon takes the new sprite's native size at
			// the end of the frame rather than immediately.
			StartCoroutine(FixIconSize());
			_titleText.SetText(premPurchaseItem.NameKey);

			if (premPurchaseItem is FarmPremPurchaseItem)
			{
				_descriptionText.gameObject.SetActive(false);
                _farmDescriptionText.gameObject.SetActive(true);
				_farmCharsText.gameObject.SetActive(true);
				_farmCurrenciesList.gameObject.SetActive(true);

                _farmTypeItem = FarmTypeItem.Items[((FarmPremPurchaseItem) premPurchaseItem).FarmType];

				_farmDescriptionText.SetText(premPurchaseItem.DescriptionKey);

				_farmTypeItem = FarmTypeItem.Items[((FarmPremPurchaseItem) premPurchaseItem).FarmType];
				// Joins two localized strings with a space; only the second one gets an argument,
				// the approximate mine per hour of the farm type.
				_farmCharsText.SetMultiText(" ",
					new Library.Collections.Tuple<string, object[]>("Farm_description", new object[0]), 
					new Library.Collections.Tuple<string, object[]>("Farm_description_extraction_money", 
						new object[] { InventoryUtils.GetApproximateMinePerHour(_farmTypeItem) }));

				_farmCurrenciesList.SetAdapter(this);
			}
			else
			{
				_descriptionText.gameObject.SetActive(true);
				_farmDescriptionText.gameObject.SetActive(false);
				_farmCharsText.gameObject.SetActive(false);
				_farmCurrenciesList.gameObject.SetActive(false);

				_descriptionText.SetText(premPurchaseItem.DescriptionKey);
			}
		}

		private IEnumerator FixIconSize() {
			yield return new WaitForEndOfFrame();
			_iconImage.SetNativeSize();
		}

		public int GetItemsCount() {
			// Zero until a farm purchase has been set up; after that it keeps the last farm's
			// currency count, even if a later Setup takes the other branch, where the list is
			// hidden.
			return _farmTypeItem != null ? _farmTypeItem.CurrencyData.Count : 0;
		}

		public void SetupView(int i, GameObject itemObject) {
			itemObject.GetComponent<Image>().sprite = _currencySpritesContainer.GetSmallCurrencySprite(_farmTypeItem.CurrencyData[i].Currency);
		}
	}
}
