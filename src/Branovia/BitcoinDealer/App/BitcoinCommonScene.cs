/*
 * Runs one game location scene. In Start it plays the shared music track and an ambient track
 * chosen by the inspector-set _location. OnBackKey sends the back button to the open dialog first,
 * and otherwise navigates to a parent location. ChangeLocation plays a transition sound and loads
 * the target scene. Office and Storage are first offered for purchase through a two-button dialog,
 * and a flag stored under a pref key records each purchase so later visits skip the offer.
 */
using UnityEngine;
using Branovia.BitcoinDealer.Library.View;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Data;
using Branovia.BitcoinDealer.App.Map;
using UnityEngine.SceneManagement;

namespace Branovia.BitcoinDealer.App
{
	public class BitcoinCommonScene : CommonScene
	{
		/// <summary>
		/// Set in the inspector and never reassigned here. It picks the ambient track, the back-key
		/// target and the transition sound when leaving Home-bound or Storage-bound locations.
		/// </summary>
		[SerializeField] private Location _location;

		/// <summary>
		/// The purchase prices, assigned in Awake and read through Value when the buy dialogs are
		/// built and when they are confirmed.
		/// </summary>
		private ObusfactedLong _officePrice;
		private ObusfactedLong _storagePrice;

		/// <summary>
		/// Keys for longs kept by BitcoinDataHelper. A stored 0 means not bought, and the purchase
		/// callbacks write 1.
		/// </summary>
		private string OfficePurchasePref = "BitcoinCommonScene_office_purchase";
		private string StoragePurchasePref = "BitcoinCommonScene_storage_purchase";

		protected override void Awake()
		{
			// The prices are created before base.Awake runs, so they already exist for anything
			// later in the scene's lifecycle.
			_officePrice = new ObusfactedLong(10000);
			_storagePrice = new ObusfactedLong(50000);

			base.Awake();
		}

		protected override void Start()
		{
			base.Start();

			// Music plays at volume 1 on its own channel, and ambient plays on a separate channel.
			// Office, Bookmaker and Storage use volume 0.5, the others use 0.25. Comp and
			// StorageComp share one track. A location without a case gets no ambient track.
			StaticContainer.MusicPlayer.PlayMusic("music", MusicPlayer.Channel.Music, 1);
			switch (_location)
			{
				case Location.Home:
					StaticContainer.MusicPlayer.PlayMusic("01_home_noise", MusicPlayer.Channel.Ambient, 0.25f);
					break;
				case Location.Map:
					StaticContainer.MusicPlayer.PlayMusic("03_map_noise", MusicPlayer.Channel.Ambient, 0.25f);
					break;
				case Location.Shop:
					StaticContainer.MusicPlayer.PlayMusic("02_shop_noise", MusicPlayer.Channel.Ambient, 0.25f);
					break;
				case Location.StockExchange:
					StaticContainer.MusicPlayer.PlayMusic("04_exchange_noise", MusicPlayer.Channel.Ambient, 0.25f);
					break;
				case Location.Comp:
				case Location.StorageComp:
					StaticContainer.MusicPlayer.PlayMusic("05_computer_noise", MusicPlayer.Channel.Ambient, 0.25f);
					break;
				case Location.Office:
					StaticContainer.MusicPlayer.PlayMusic("noise_office", MusicPlayer.Channel.Ambient, 0.5f);
					break;
				case Location.Bookmaker:
					StaticContainer.MusicPlayer.PlayMusic("noise_bookmaker", MusicPlayer.Channel.Ambient, 0.5f);
					break;
				case Location.Storage:
					StaticContainer.MusicPlayer.PlayMusic("noise_storage", MusicPlayer.Channel.Ambient, 0.5f);
					break;
			}
		}

		public override void OnBackKey()
		{
			// If the dialog container reports the key as handled, no navigation happens. This lets
			// back close an open dialog instead of leaving the scene.
			if (FindObjectOfType<BitcoinDialogContainer>().OnBackKey())
				return;

			// Home quits, Comp and Map return Home, and StorageComp returns to Storage. Every
			// other location falls back to Map. For example, back in Bookmaker calls
			// ChangeLocation(Map), which plays the door sound and loads CityScene.
			switch (_location)
			{
				case Location.Home:
					Quit();
					break;
				case Location.Comp:
					ChangeLocation(Location.Home);
					break;
				case Location.Map:
					ChangeLocation(Location.Home);
					break;
				case Location.StorageComp:
					ChangeLocation(Location.Storage);
					break;
				default:
					ChangeLocation(Location.Map);
					break;
			}
		}

		public void ChangeLocation(Location location)
		{
			switch (location)
			{
				case Location.Home:
					// The sound depends on where the player is leaving from: coming Home from Comp
					// plays the PC-off sound, and coming from anywhere else plays the door.
					if (_location == Location.Comp)
						StaticContainer.SoundPlayer.PlaySound("13_pc_off", 1);
					else
						StaticContainer.SoundPlayer.PlaySound("09_door", 1);
					SceneManager.LoadScene("HomeScene");
					break;
				case Location.Map:
					StaticContainer.SoundPlayer.PlaySound("09_door", 1);
					SceneManager.LoadScene("CityScene");
					break;
				case Location.Shop:
					StaticContainer.SoundPlayer.PlaySound("09_door", 1);
					SceneManager.LoadScene("ShopScene");
					break;
				case Location.StockExchange:
					StaticContainer.SoundPlayer.PlaySound("09_door", 1);
					SceneManager.LoadScene("StockExchangeScene");
					break;
				case Location.Comp:
					StaticContainer.SoundPlayer.PlaySound("12_pc_on", 1);
					SceneManager.LoadScene("Computer");
					break;
				case Location.Office:
					// The first visit shows the buy dialog with the price as its format argument,
					// and the null second handler makes cancel do nothing. On confirm, the money
					// is checked again. With 12000 money and a price of 10000, the price is
					// subtracted (leaving 2000), the flag becomes 1 and Office loads. With 9000
					// money, only a toast is shown and the flag stays 0, so the offer returns on
					// the next attempt.
					if (BitcoinStaticContainer.BitcoinDataHelper.GetLong(OfficePurchasePref) == 0)
					{
						FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog("MapScene_buy_office_title", new object[0],
							"MapScene_buy_office_description", new object[] { _officePrice.Value }, () =>
							{
								if (Currencies.CurrencyUtils.GetMoneyCount() >= _officePrice.Value)
								{
									Currencies.CurrencyUtils.AddMoneyCount(-_officePrice.Value);
									BitcoinStaticContainer.BitcoinDataHelper.SetLong(OfficePurchasePref, 1);
									StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1);
									StaticContainer.SoundPlayer.PlaySound("09_door", 1);
									SceneManager.LoadScene("Office");
								}
								else
								{
									FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
								}
							}, null);
					}
					else
					{
						StaticContainer.SoundPlayer.PlaySound("09_door", 1);
						SceneManager.LoadScene("Office");
					}
					break;
				case Location.Bookmaker:
					StaticContainer.SoundPlayer.PlaySound("09_door", 1);
					SceneManager.LoadScene("BetScene");
					break;
				case Location.Storage:
					// Storage follows the same purchase gate as Office, with its own price and
					// pref key.
					if (BitcoinStaticContainer.BitcoinDataHelper.GetLong(StoragePurchasePref) == 0)
					{
						FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog("MapScene_buy_storage_title", new object[0],
							"MapScene_buy_storage_message", new object[] { _storagePrice.Value }, () =>
							{
								if (Currencies.CurrencyUtils.GetMoneyCount() >= _storagePrice.Value)
								{
									Currencies.CurrencyUtils.AddMoneyCount(-_storagePrice.Value);
									BitcoinStaticContainer.BitcoinDataHelper.SetLong(StoragePurchasePref, 1);
									StaticContainer.SoundPlayer.PlaySound("18_money_spend", 1);
									StaticContainer.SoundPlayer.PlaySound("09_door", 1);
									SceneManager.LoadScene("StorageScene");
								}
								else
								{
									FindObjectOfType<BitcoinDialogContainer>().ShowToast("Toast_no_enough_money");
								}
							}, null);
					}
					else
					{
						// Returning to Storage from StorageComp plays the PC-off sound instead of
						// the door.
						if (_location == Location.StorageComp)
							StaticContainer.SoundPlayer.PlaySound("13_pc_off", 1);
						else
							StaticContainer.SoundPlayer.PlaySound("09_door", 1);
						SceneManager.LoadScene("StorageScene");
					}
					break;
				case Location.StorageComp:
					StaticContainer.SoundPlayer.PlaySound("12_pc_on", 1);
					SceneManager.LoadScene("StorageComputer");
					break;
			}
		}

		/// <summary>
		/// Read-only access to the inspector-set location. No setter exists, so changing location
		/// always means loading another scene.
		/// </summary>
		public Location Location
		{
			get { return _location; }
		}
	}
}
