/*
 * Controller of the storage room: its PC button leads to the storage computer, entering it with an
 * overdue storage electricity bill forces the bill as the home does, and Restart rebinds the room's
 * farm views after a save was loaded (the farms controller then fills them again).
 */
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Map;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Storage
{
    public class StorageScene : MonoBehaviour
    {
        [SerializeField] private Button _pcButton;

        private void Start()
        {
            _pcButton.onClick.AddListener(() => { FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.StorageComp); });

            if (ElectricityUtils.NeedForcePayElectricity(ElectricityUtils.CounterType.Storage) && Currencies.CurrencyUtils.GetMoneyCount() > 2L)
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowElectricityDialog(ElectricityUtils.CounterType.Storage, true);
            }
        }

        public void Restart()
        {
            FindObjectOfType<FarmViewsController>().ReloadViews();
        }
    }
}
