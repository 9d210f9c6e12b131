/*
 * The container's confirmation dialog: the message dialog with a second, negative button that
 * hides the dialog and then runs its own handler.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class TwoButtonsDialog : OneButtonDialog
    {
        [SerializeField]
        private Button _negativeButton;

        private UnityAction _onNegative;

        protected override void Start()
        {
            base.Start();
            _negativeButton.onClick.AddListener(() => HideAndRun(_onNegative));
        }

        public void SetNegativeHandler(UnityAction onNegative)
        {
            _onNegative = onNegative;
        }
    }
}
