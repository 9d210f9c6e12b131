/*
 * Wires the bookmaker screen. One button opens the bet list, and one button per crypto currency
 * opens the bet dialog for that currency. There is no button for Dollar. Each click looks up the
 * scene's BitcoinDialogContainer at that moment, so the container must exist when the button is
 * pressed, not only at startup.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.DataSaving;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    public class BookmakerScene : MonoBehaviour
    {
        [SerializeField] private Button _betListButton;
        [SerializeField] private Button _bitcoinButton;
        [SerializeField] private Button _ethereumButton;
        [SerializeField] private Button _litecoinButton;
        [SerializeField] private Button _dashButton;
        [SerializeField] private Button _moneroButton;

        private void Start()
        {
            _betListButton.onClick.AddListener(ShowBetListDialog);
            // Each lambda captures a fixed enum value, so each button always opens the dialog for
            // its own currency.
            _bitcoinButton.onClick.AddListener(() => ShowBetDialog(Currency.Bitcoin));
            _ethereumButton.onClick.AddListener(() => ShowBetDialog(Currency.Ethereum));
            _litecoinButton.onClick.AddListener(() => ShowBetDialog(Currency.Litecoin));
            _dashButton.onClick.AddListener(() => ShowBetDialog(Currency.Dash));
            _moneroButton.onClick.AddListener(() => ShowBetDialog(Currency.Monero));
        }

        private void ShowBetListDialog()
        {
            // FindObjectOfType runs on every click, so this needs an active BitcoinDialogContainer
            // in the loaded scenes at that time.
            FindObjectOfType<BitcoinDialogContainer>().ShowBetListDialog();
        }

        private void ShowBetDialog(Currency currency)
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowBetDialog(currency);
        }
    }
}
