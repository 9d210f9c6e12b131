/*
 * Builds and shows every dialog and mini-game panel the game uses. Each Show method instantiates
 * one inspector-assigned prefab and takes the expected component from it. Where needed it
 * configures the component with data or handlers, then hands the object to the inherited
 * ShowDialog. The component is returned so the caller can keep working with the open dialog.
 * Configuration always happens before ShowDialog, so the dialog is fully set up by the time it is
 * displayed.
 */
using Branovia.BitcoinDealer.App.Computer;
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Exchange;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Post;
using Branovia.BitcoinDealer.App.PremShop;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.App.Stats;
using Branovia.BitcoinDealer.Library.Dialogs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Branovia.BitcoinDealer.App
{
	public class BitcoinDialogContainer : DialogsContainer
	{
		/// <summary>
		/// Prefab references assigned in the inspector, one for each Show method. Each prefab must
		/// carry the component its method asks for, because GetComponent returns null otherwise and
		/// the setup calls or caller would fail on it.
		/// </summary>
		[SerializeField] private GameObject _inventoryDialogPrefab;
		[SerializeField] private GameObject _selectInventoryDialogPrefab;
		[SerializeField] private GameObject _shopConfirmDialogPrefab;
		[SerializeField] private GameObject _statsDialogPrefab;
		[SerializeField] private GameObject _pcExchangeDialog;
		[SerializeField] private GameObject _pcExchangeCountDialog;
		[SerializeField] private GameObject _pcPurseDialog;
		[SerializeField] private GameObject _postPackagesListDialog;
		[SerializeField] private GameObject _postPackageContentDialog;
		[SerializeField] private GameObject _pcPostOrdersDialog;
		[SerializeField] private GameObject _pcFleaMarketDialog;
		[SerializeField] private GameObject _pcFleaMarketConfirmDialog;
		[SerializeField] private GameObject _pcBankWithdrawDialog;
		[SerializeField] private GameObject _exchangeCountDialog;
		[SerializeField] private GameObject _menuDialog;
		[SerializeField] private GameObject _electricityDialog;
		[SerializeField] private GameObject _premShopDialogDialog;
		[SerializeField] private GameObject _shopListDialog;
		[SerializeField] private GameObject _premPurchaseCompletedDialog;
		[SerializeField] private GameObject _exchangeBankDialog;
		[SerializeField] private GameObject _rateDialog;
		[SerializeField] private GameObject _officeOrdersDialog;
		[SerializeField] private GameObject _officeRequestsDialog;
		[SerializeField] private GameObject _officeInventoryDialog;
		[SerializeField] private GameObject _betDialog;
		[SerializeField] private GameObject _betListDialog;
		[SerializeField] private GameObject _gameDinosaurDialog;
		[SerializeField] private GameObject _gameDotDialog;
		[SerializeField] private GameObject _gameTicTacToeDialog;

		/// <summary>
		/// Passes the callback and the optional premium-buy handler to Setup unchanged, so a null
		/// handler reaches the dialog as null.
		/// </summary>
		public InventoryDialog ShowInventoryDialog(InventoryDialog.ICallback callback, InventoryDialog.PremBuyClickedHandler onPremBuyClicked = null)
		{
			GameObject dialogObject = Instantiate(_inventoryDialogPrefab);
			InventoryDialog dialog = dialogObject.GetComponent<InventoryDialog>();
			dialog.Setup(callback, onPremBuyClicked);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// The full farm list and the already-selected subset go to Setup. The hidden handler is
		/// added afterwards and is passed on even when it is the default null.
		/// </summary>
		public SelectInventoryDialog ShowInventorySelectDialog(List<DataSaving.InventoryFarm> farms, List<DataSaving.InventoryFarm> selectedFarms,
			SelectInventoryDialog.ICallback callback, Dialog.DialogHiddenHandler dialogHiddenHandler = null)
		{
			GameObject dialogObject = Instantiate(_selectInventoryDialogPrefab);
			SelectInventoryDialog dialog = dialogObject.GetComponent<SelectInventoryDialog>();
			dialog.Setup(farms, selectedFarms, callback);
			dialog.AddHiddenHandler(dialogHiddenHandler);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Both the normal and the premium buy handlers are required here, unlike the optional
		/// premium handler of the inventory dialog.
		/// </summary>
		public ShopConfirmDialog ShowShopConfirmDialog(FarmShopItem farmShopItem, ShopConfirmDialog.BuyClickedHandler onBuyClicked,
			ShopConfirmDialog.PremBuyClickedHandler onPremBuyClicked)
		{
			GameObject dialogObject = Instantiate(_shopConfirmDialogPrefab);
			ShopConfirmDialog dialog = dialogObject.GetComponent<ShopConfirmDialog>();
			dialog.Setup(farmShopItem, onBuyClicked, onPremBuyClicked);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// The callback and hidden handler are attached before Setup(type) runs, so they are
		/// already in place during setup. Keep this order when adding steps.
		/// </summary>
		public StatsDialog ShowStatsDialog(StatsDialog.Type type, StatsDialog.ICallback callback, Dialog.DialogHiddenHandler onHidden = null)
		{
			GameObject dialogObject = Instantiate(_statsDialogPrefab);
			StatsDialog dialog = dialogObject.GetComponent<StatsDialog>();
			dialog.SetCallback(callback);
			dialog.AddHiddenHandler(onHidden);
			dialog.Setup(type);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Needs no configuration, so the dialog is shown as the prefab defines it and returned for
		/// the caller.
		/// </summary>
		public PcExchangeDialog ShowPcExchangeDialog()
		{
			GameObject dialogObject = Instantiate(_pcExchangeDialog);
			PcExchangeDialog dialog = dialogObject.GetComponent<PcExchangeDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Takes the currency, the buy or sell type and a single rate, then the apply handler, all
		/// set before the dialog is shown.
		/// </summary>
		public PcExchangeCountDialog ShowPcExchangeCountDialog(Currency currency, PcExchangeCountDialog.Type type, long rate, ChooseCountDialog.ApplyHandler applyHandler)
		{
			GameObject dialogObject = Instantiate(_pcExchangeCountDialog);
			PcExchangeCountDialog dialog = dialogObject.GetComponent<PcExchangeCountDialog>();
			dialog.SetupExchangeDialog(currency, type, rate);
			dialog.SetApplyHandler(applyHandler);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Uses its own prefab but the same PcExchangeDialog component as ShowPcExchangeDialog. Any
		/// difference between the two comes from the prefab contents, not from code here.
		/// </summary>
		public PcExchangeDialog ShowExchangeBankDialog()
		{
			GameObject dialogObject = Instantiate(_exchangeBankDialog);
			PcExchangeDialog dialog = dialogObject.GetComponent<PcExchangeDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Shown without setup, like the other list-style PC dialogs below.
		/// </summary>
		public PcPurseDialog ShowPcPurseDialog()
		{
			GameObject dialogObject = Instantiate(_pcPurseDialog);
			PcPurseDialog dialog = dialogObject.GetComponent<PcPurseDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		public PackagesListDialog ShowPackagesListDialog()
		{
			GameObject dialogObject = Instantiate(_postPackagesListDialog);
			PackagesListDialog dialog = dialogObject.GetComponent<PackagesListDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// The only package dialog that needs data: the content to display goes to Setup.
		/// </summary>
		public PackageContentDialog ShowPackageContentDialog(PackageContent content)
		{
			GameObject dialogObject = Instantiate(_postPackageContentDialog);
			PackageContentDialog dialog = dialogObject.GetComponent<PackageContentDialog>();
			dialog.Setup(content);
			ShowDialog(dialogObject);
			return dialog;
		}

		public PcPostOrdersListDialog ShowPcPostOrdersListDialog()
		{
			GameObject dialogObject = Instantiate(_pcPostOrdersDialog);
			PcPostOrdersListDialog dialog = dialogObject.GetComponent<PcPostOrdersListDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		public PcFleaMarketDialog ShowPcFleaMarketDialog()
		{
			GameObject dialogObject = Instantiate(_pcFleaMarketDialog);
			PcFleaMarketDialog dialog = dialogObject.GetComponent<PcFleaMarketDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Setup receives the sprite container for drawing the farm, the farm being offered, and
		/// the handler run on yes.
		/// </summary>
		public PcFleaMarketConfirmDialog ShowPcFleaMarketConfirmDialog(FarmSpritesContainer spritesContainer, DataSaving.InventoryFarm farm,
			PcFleaMarketConfirmDialog.YesClickHandler onYesClicked)
		{
			GameObject dialogObject = Instantiate(_pcFleaMarketConfirmDialog);
			PcFleaMarketConfirmDialog dialog = dialogObject.GetComponent<PcFleaMarketConfirmDialog>();
			dialog.Setup(spritesContainer, farm, onYesClicked);
			ShowDialog(dialogObject);
			return dialog;
		}

		public PcBankDialog ShowPcBankDialog()
		{
			GameObject dialogObject = Instantiate(_pcBankWithdrawDialog);
			PcBankDialog dialog = dialogObject.GetComponent<PcBankDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Unlike the PC count dialog, this one gets separate buy and sell rates and no type,
		/// because both directions are configured at once.
		/// </summary>
		public ExchangeCountDialog ShowExchangeCountDialog(Currency currency, long buyRate, long sellRate, ExchangeCountDialog.ApplyHandler onApply)
		{
			GameObject dialogObject = Instantiate(_exchangeCountDialog);
			ExchangeCountDialog dialog = dialogObject.GetComponent<ExchangeCountDialog>();
			dialog.SetupExchangeDialog(currency, buyRate, sellRate);
			dialog.SetApplyHandler(onApply);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Fully qualified as View.GameMenuDialog to name the menu component inside the prefab.
		/// </summary>
		public View.GameMenuDialog ShowMenuDialog()
		{
			GameObject dialogObject = Instantiate(_menuDialog);
			View.GameMenuDialog dialog = dialogObject.GetComponent<View.GameMenuDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// The counter type and the forced flag are both passed straight to Setup.
		/// </summary>
		public ElectricityDialog ShowElectricityDialog(ElectricityUtils.CounterType counterType, bool forced)
		{
			GameObject dialogObject = Instantiate(_electricityDialog);
			ElectricityDialog dialog = dialogObject.GetComponent<ElectricityDialog>();
			dialog.Setup(counterType, forced);
			ShowDialog(dialogObject);
			return dialog;
		}

		public PremPurchasesDialog ShowPremPurchaseDialog()
		{
			GameObject dialogObject = Instantiate(_premShopDialogDialog);
			PremPurchasesDialog dialog = dialogObject.GetComponent<PremPurchasesDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Items arrive as a List&lt;object&gt;, so ShopListDialog decides how to treat each entry.
		/// Separate handlers cover normal and premium purchases.
		/// </summary>
		public ShopListDialog ShowShopListDialog(List<object> items, ShopListDialog.BuyClickedHandler onBuyClicked,
			ShopListDialog.PremBuyClickedHandler onBuyPremClicked)
		{
			GameObject dialogObject = Instantiate(_shopListDialog);
			ShopListDialog dialog = dialogObject.GetComponent<ShopListDialog>();
			dialog.Setup(items, onBuyClicked, onBuyPremClicked);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Setup receives the purchased premium item so the dialog can show what was bought.
		/// </summary>
		public PremPurchaseCompletedDialog ShowPremPurchaseCompletedDialog(PremShop.PremPurchaseItem item)
		{
			GameObject dialogObject = Instantiate(_premPurchaseCompletedDialog);
			PremPurchaseCompletedDialog dialog = dialogObject.GetComponent<PremPurchaseCompletedDialog>();
			dialog.Setup(item);
			ShowDialog(dialogObject);
			return dialog;
		}

		public ThreeButtonDialog ShowRateDialog(ThreeButtonDialog.PositiveHandler positiveHandler,
			ThreeButtonDialog.NegativeHandler negativeHandler = null)
		{
			GameObject dialogObject = Instantiate(_rateDialog);
			// Configured through chained calls on ThreeButtonDialog: fixed title and message keys,
			// the neutral button turned off, and the positive and optional negative handlers
			// attached. A null negative handler is passed on as is.
			dialogObject.GetComponent<ThreeButtonDialog>()
				.SetTitle("RateDialog_title")
				.SetMessage("RateDialog_message")
				.SetNeutralEnabled(false)
				.AddPositiveHandler(positiveHandler)
				.AddNegativeHandler(negativeHandler);
			ShowDialog(dialogObject);
			// Fetches the same component again instead of keeping it from the chain, and returns
			// it after showing.
			return dialogObject.GetComponent<ThreeButtonDialog>();
		}

		/// <summary>
		/// The three office dialogs are shown without configuration and returned for the caller to
		/// drive.
		/// </summary>
		public Office.OfficeOrdersListDialog ShowOfficeOrdersDialog()
		{
			GameObject dialogObject = Instantiate(_officeOrdersDialog);
			Office.OfficeOrdersListDialog dialog = dialogObject.GetComponent<Office.OfficeOrdersListDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		public Office.OfficeRequestListDialog ShowOfficeRequestsDialog()
		{
			GameObject dialogObject = Instantiate(_officeRequestsDialog);
			Office.OfficeRequestListDialog dialog = dialogObject.GetComponent<Office.OfficeRequestListDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		public Office.OfficeInventoryDialog ShowOfficeInventoryDialog()
		{
			GameObject dialogObject = Instantiate(_officeInventoryDialog);
			Office.OfficeInventoryDialog dialog = dialogObject.GetComponent<Office.OfficeInventoryDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// The currency given to Setup is the one the bet is placed in.
		/// </summary>
		public Bookmaker.BetDialog ShowBetDialog(Currency currency)
		{
			GameObject dialogObject = Instantiate(_betDialog);
			Bookmaker.BetDialog dialog = dialogObject.GetComponent<Bookmaker.BetDialog>();
			dialog.Setup(currency);
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Shown without setup, like the office dialogs.
		/// </summary>
		public Bookmaker.BetListDialog ShowBetListDialog()
		{
			GameObject dialogObject = Instantiate(_betListDialog);
			Bookmaker.BetListDialog dialog = dialogObject.GetComponent<Bookmaker.BetListDialog>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// The mini-games use the same dialog mechanism: the prefab is shown as a dialog and the
		/// game controller component is returned to the caller.
		/// </summary>
		public MiniGames.Dinosaur.DinosaurGameController ShowDinosaurGame()
		{
			GameObject dialogObject = Instantiate(_gameDinosaurDialog);
			MiniGames.Dinosaur.DinosaurGameController dialog = dialogObject.GetComponent<MiniGames.Dinosaur.DinosaurGameController>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Same pattern as the dinosaur game, returning the dot game controller.
		/// </summary>
		public MiniGames.JumpTheDot.DotGameController ShowDotGame()
		{
			GameObject dialogObject = Instantiate(_gameDotDialog);
			MiniGames.JumpTheDot.DotGameController dialog = dialogObject.GetComponent<MiniGames.JumpTheDot.DotGameController>();
			ShowDialog(dialogObject);
			return dialog;
		}

		/// <summary>
		/// Same pattern again, returning the TicTacToeGame component.
		/// </summary>
		public MiniGames.TicTacToe.TicTacToeGame ShowTicTacToeGame()
		{
			GameObject dialogObject = Instantiate(_gameTicTacToeDialog);
			MiniGames.TicTacToe.TicTacToeGame dialog = dialogObject.GetComponent<MiniGames.TicTacToe.TicTacToeGame>();
			ShowDialog(dialogObject);
			return dialog;
		}
	}
}
