/*
 * Runs the in-game computer screen. Power buttons return to the home location, and app and
 * mini-game buttons open dialogs through the scene's BitcoinDialogContainer. Start can open the
 * post orders dialog right away when scene data holds true under ShowPostDialogDataKey, which lets
 * another scene ask for that on arrival. Whenever the number of open dialogs changes, the balance
 * objects are moved to the end of their parents' child order so they draw above newly opened
 * dialogs.
 */
using Branovia.BitcoinDealer.App.Home;
using Branovia.BitcoinDealer.App.Map;
using Branovia.BitcoinDealer.App.Stats;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using System;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Computer
{
    public class ComputerScene : MonoBehaviour
    {
        /// <summary>
        /// Key in StaticContainer.SceneData; the value stored under it is read back as a boxed
        /// bool.
        /// </summary>
        public const string ShowPostDialogDataKey = "ComputerScene_shop_post";
        [SerializeField] private Button[] _powerButtons;
        [SerializeField] private Button _statsButton;
        [SerializeField] private Button _exchangeButton;
        [SerializeField] private Button _purseButton;
        [SerializeField] private Button _postOrdersButton;
        [SerializeField] private Button _fleaMarketButton;
        [SerializeField] private Button _bankWithdrawDialog;
        [SerializeField] private Button _gameDinosaurButton;
        [SerializeField] private Button _gameDotButton;
        [SerializeField] private Button _gameTicTacToeButton;
        [SerializeField] private RectTransform[] _balanceObjects;

        private Type _type;

        private void Start()
        {
            foreach (var powerButton in _powerButtons)
            {
                powerButton.onClick.AddListener(GoHome);
            }
            _statsButton.onClick.AddListener(ShowStatsDialog);
            _exchangeButton.onClick.AddListener(ShowExchangeDialog);
            // The cast to object compares the reference itself and skips Unity's overloaded ==
            // check, which also treats destroyed objects as null.
            if ((object) _purseButton != null)
            {
                _purseButton.onClick.AddListener(ShowPurseDialog);
            }
            _postOrdersButton.onClick.AddListener(ShowOrdersDialog);
            _fleaMarketButton.onClick.AddListener(ShowFleaDialog);
            _bankWithdrawDialog.onClick.AddListener(ShowBankWithdrawDialog);
            _gameDinosaurButton.onClick.AddListener(() => FindObjectOfType<BitcoinDialogContainer>().ShowDinosaurGame());
            _gameDotButton.onClick.AddListener(() => FindObjectOfType<BitcoinDialogContainer>().ShowDotGame());
            _gameTicTacToeButton.onClick.AddListener(() => FindObjectOfType<BitcoinDialogContainer>().ShowTicTacToeGame());
            // The null check comes first because unboxing a null object to bool would throw. The
            // flag is only read here, not cleared.
            if (StaticContainer.SceneData.GetObject(ShowPostDialogDataKey) != null &&
                (bool) StaticContainer.SceneData.GetObject(ShowPostDialogDataKey))
            {
                ShowOrdersDialog();
            }

            // The count argument is ignored; any change in the number of open dialogs triggers the
            // reordering.
            FindObjectOfType<BitcoinDialogContainer>().AddCountChangeListener(OnDialogsCountChanged);
        }

        private void OnDialogsCountChanged(int count)
        {
            foreach (var rectTransform in _balanceObjects)
            {
                // Moving an element to last sibling makes it draw after, and so on top of, its
                // siblings. When several share a parent, the last one in the array ends up
                // topmost.
                rectTransform.SetAsLastSibling();
            }
        }

        private void GoHome()
        {
            FindObjectOfType<BitcoinCommonScene>().ChangeLocation(Location.Home);
        }

        private void ShowStatsDialog()
        {
            // Opens the stats dialog in its Home mode for the farms controller, passing null as
            // the third argument.
            FindObjectOfType<BitcoinDialogContainer>().ShowStatsDialog(StatsDialog.Type.Home, BitcoinStaticContainer.FarmsController, null);
        }

        private void ShowExchangeDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPcExchangeDialog();
        }
        
        private void ShowPurseDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPcPurseDialog();
        }

        private void ShowOrdersDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPcPostOrdersListDialog();
        }

        private void ShowFleaDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPcFleaMarketDialog();
        }

        private void ShowBankWithdrawDialog()
        {
            FindObjectOfType<BitcoinDialogContainer>().ShowPcBankDialog();
        }
    }
}
