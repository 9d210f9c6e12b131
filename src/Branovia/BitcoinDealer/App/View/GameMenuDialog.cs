/*
 * Settings menu dialog that wires its buttons on Start to sound, language, store purchases, social
 * pages, and save and load. The save, load and purchase helpers return their results through
 * callbacks, which report by toast through the scene's dialog container. A successful load
 * restarts the farms controller and any storage or shop scene present, then broadcasts change
 * messages so other listeners refresh. Purchases and purchase restores close this dialog once they
 * succeed.
 */
namespace Branovia.BitcoinDealer.App.View
{
	using Branovia.BitcoinDealer.App.PremShop;
	using Branovia.BitcoinDealer.App.Shop;
	using Branovia.BitcoinDealer.App.Storage;
	using Branovia.BitcoinDealer.Library.Common;
	using Branovia.BitcoinDealer.Library.Dialogs;
	using Branovia.BitcoinDealer.Library.View;
	using UnityEngine;
	using UnityEngine.UI;

	public class GameMenuDialog : Dialog
	{
		[SerializeField]
		private SpriteSwapToggleButton _soundButton;

		[SerializeField]
		private Button _localeButton;

		[SerializeField]
		private Text _localeText;

		[SerializeField]
		private Button _rateButton;

		[SerializeField]
		private Button _noAdButton;

		[SerializeField]
		private Button _vipButton;

		[SerializeField]
		private Button _premShopButton;

		[SerializeField]
		private Button _restorePurchasesButton;

		[SerializeField]
		private Button _vkButton;

		[SerializeField]
		private Button _fbButton;

		[SerializeField]
		private Button _saveButton;

		[SerializeField]
		private Button _loadButton;

		protected override void Start()
		{
			base.Start();

			// One toggle drives both players: it shows as checked only when sound and music are
			// both enabled, and any change sets both to the same state.
			_soundButton.IsChecked = StaticContainer.SoundPlayer.IsEnabled() && StaticContainer.MusicPlayer.IsEnabled();
			_soundButton.OnCheckChanged += SetSoundEnabled;

			_noAdButton.onClick.AddListener(delegate {
				MakePurchase(PremPurchase.NoAd);
			});
			_vipButton.onClick.AddListener(delegate {
				MakePurchase(PremPurchase.Vip);
			});
			_restorePurchasesButton.onClick.AddListener(RestorePurchases);
			_premShopButton.onClick.AddListener(OpenPremPurchases);

			_localeButton.onClick.AddListener(NextLocale);

			// Shows the current locale key on the button as the dialog starts.
			UpdateLocaleText();

			_rateButton.onClick.AddListener(OpenAppPage);

			_vkButton.onClick.AddListener(OpenVkPage);
			_fbButton.onClick.AddListener(OpenFbPage);

			_saveButton.onClick.AddListener(SaveGame);
			_loadButton.onClick.AddListener(LoadGame);
		}

		private void SetSoundEnabled(bool isChecked)
		{
			StaticContainer.SoundPlayer.SetEnabled(isChecked);
			StaticContainer.MusicPlayer.SetEnabled(isChecked);
		}

		private void OpenVkPage()
		{
			Application.OpenURL("https://social.example/studio_page");
		}

		private void OpenAppPage()
		{
			Application.OpenURL("https://store.example/apps/details?id=com.example.game");
		}

		/// <summary>
		/// Switches to the next locale, then reapplies it to every LocalizedText and LocalizedImage
		/// that FindObjectsOfType returns, which excludes inactive objects. Finally it shows the
		/// new key.
		/// </summary>
		private void NextLocale()
		{
			var l = StaticContainer.LocaleHelper.GetNextLocaleKey();
			Debug.Log("[GMD] NextLocale : " + l);
			StaticContainer.LocaleHelper.SetLocale(l);
			foreach (var t in FindObjectsOfType<LocalizedText>()) {
				t.UpdateText();
			}
			foreach (var i in FindObjectsOfType<LocalizedImage>()) {
				i.UpdateSprite();
			}
			UpdateLocaleText();
		}

		private void UpdateLocaleText()
		{
			_localeText.text = StaticContainer.LocaleHelper.GetCurrentLocaleKey();
		}

		private void OpenFbPage()
		{
			Application.OpenURL("https://community.example/groups/100000000000000/");
		}

		private void SaveGame()
		{
			// The toast is chosen by the callback's success flag; nothing else changes here.
			StaticContainer.SavingHelper.SaveGame(delegate(bool success) {
				if (success)
					FindObjectOfType<BitcoinDialogContainer>().ShowToast("SaveCompleted_success_toast");
				else
					FindObjectOfType<BitcoinDialogContainer>().ShowToast("SaveCompleted_error_toast");
			});
		}

		private void LoadGame()
		{
			StaticContainer.SavingHelper.LoadGame(delegate(bool success) {
				// Storage and shop scenes may be absent, so each restarts only if found, while the
				// farms controller always restarts.
				if (success) {
					var st = FindObjectOfType<StorageScene>();
					if (st != null)
						st.Restart();

					BitcoinStaticContainer.FarmsController.Restart();

					var sh = FindObjectOfType<ShopScene>();
					if (sh != null)
						sh.Restart();

					// These broadcasts let money, currency, rate and reactor listeners refresh
					// from the loaded data.
					Branovia.BitcoinDealer.Library.Messenger.Broadcast("MessengerKeys_bank_money_count_changed");
					Branovia.BitcoinDealer.Library.Messenger.Broadcast("MessengerKeys_currency_count_changed");
					Branovia.BitcoinDealer.Library.Messenger.Broadcast("MessengerKeys_currency_rates_changed");
					Branovia.BitcoinDealer.Library.Messenger.Broadcast("MessengerKeys_money_count_changed");
					Branovia.BitcoinDealer.Library.Messenger.Broadcast("MessengerKeys_nuclear_reactor_purchased");

					FindObjectOfType<BitcoinDialogContainer>().ShowToast("LoadingCompleted_success_toast");
				} else {
					FindObjectOfType<BitcoinDialogContainer>().ShowToast("LoadingCompleted_error_toast");
				}
			});
		}

		private void MakePurchase(PremPurchase premPurchase)
		{
			// An owned purchase only gets a toast; otherwise the store flow starts with the item's
			// Sku and records that it was opened.
			if (!BitcoinStaticContainer.PremFeaturesState.HasPurchase(premPurchase)) {
				var i = PremPurchaseItem.Items[premPurchase];
				Branovia.PotatoBaron.Game.AnalyticsUtils.SendPremPurchaseOpened(i);
				StaticContainer.PremPurchaseHelper.MakePurchase(i.Sku, delegate(string error) {
					// A null or empty error means success: the menu hides, the completion dialog
					// shows and the purchase is recorded. Any other string appears in an error
					// toast.
					if (string.IsNullOrEmpty(error)) {
						Hide();
						FindObjectOfType<BitcoinDialogContainer>().ShowPremPurchaseCompletedDialog(i);
						Branovia.PotatoBaron.Game.AnalyticsUtils.SendPremPurchase(i);
					} else {
						FindObjectOfType<BitcoinDialogContainer>().ShowToast("error_format_string", error);
					}
				});
			} else {
				FindObjectOfType<BitcoinDialogContainer>().ShowToast("GameMenuDialog_already_purchased_toast");
			}
		}

		private void RestorePurchases()
		{
			// Asks for confirmation first; only the confirm action restores, and the other button
			// has no handler.
			FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog("RestorePurchasesDialog_title", "RestorePurchasesDialog_message",
						delegate {
				StaticContainer.PremPurchaseHelper.RestoreCompletedTransactions(delegate (string error) {
					if (string.IsNullOrEmpty(error)) {
						FindObjectOfType<BitcoinDialogContainer>().ShowToast("RestorePurchasesDialog_restore_completed_toast");
						Hide();
					} else {
						FindObjectOfType<BitcoinDialogContainer>().ShowToast("error_format_string", error);
					}
				});
			}, null);
		}

		private void OpenPremPurchases()
		{
			// Hides this menu before opening the premium purchase dialog.
			Hide();
			FindObjectOfType<BitcoinDialogContainer>().ShowPremPurchaseDialog();
		}
	}
}
