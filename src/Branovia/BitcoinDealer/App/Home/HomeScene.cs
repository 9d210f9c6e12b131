/*
 * Sets up the home location. Its PC button switches the scene to Location.Comp, and on start the
 * home electricity dialog is forced open when payment is due and cash exceeds 2. OnPremBuyClicked
 * starts a premium purchase and reports its outcome.
 */
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.PotatoBaron.Game;
using Branovia.BitcoinDealer.App.PremShop;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Home
{
    public class HomeScene : MonoBehaviour
    {
        [SerializeField] private Button _pcButton;

        private void Start()
        {
            _pcButton.onClick.AddListener(() => { FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Comp); });

            if (ElectricityUtils.NeedForcePayElectricity(ElectricityUtils.CounterType.Home) && Currencies.CurrencyUtils.GetMoneyCount() > 2L)
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowElectricityDialog(ElectricityUtils.CounterType.Home, true);
            }
        }

        public void OnPremBuyClicked(Dialog dialog, PremPurchaseItem premPurchaseItem)
        {
            AnalyticsUtils.SendPremPurchaseOpened(premPurchaseItem);
            // The callback treats a null or empty error as success: it shows the completion dialog
            // and sends analytics. Any other string is shown in a toast.
            StaticContainer.PremPurchaseHelper.MakePurchase(premPurchaseItem.Sku, (error) =>
            {
                if (string.IsNullOrEmpty(error))
                {
                    FindObjectOfType<BitcoinDialogContainer>().ShowPremPurchaseCompletedDialog(premPurchaseItem);
                    AnalyticsUtils.SendPremPurchase(premPurchaseItem);
                }
                else
                {
                    FindObjectOfType<BitcoinDialogContainer>().ShowToast("error_format_string", error);
                }
            });
        }
    }
}
