/*
 * Base of the game's dialogs. A dialog is instantiated for each showing: Show parents it under the
 * container, activates it and tells the shown handlers; Hide tells the hidden handlers once and
 * destroys the instance. The optional close button hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class Dialog : MonoBehaviour
    {
        public delegate void DialogShownHandler(Dialog dialog);

        public delegate void DialogHiddenHandler(Dialog dialog);

        [SerializeField]
        protected Button _closeButton;

        private DialogShownHandler _onShown;
        private DialogHiddenHandler _onHidden;
        private bool _hidden;

        protected virtual void Start()
        {
            if (_closeButton != null)
            {
                _closeButton.onClick.AddListener(Hide);
            }
        }

        public virtual void Show(RectTransform parentTransform)
        {
            transform.SetParent(parentTransform, false);
            gameObject.SetActive(true);

            if (_onShown != null)
            {
                _onShown(this);
            }
        }

        public virtual void Hide()
        {
            // The flag is set first, so a Hide called again, also from a hidden handler, does
            // nothing.
            if (_hidden)
            {
                return;
            }
            _hidden = true;

            if (_onHidden != null)
            {
                _onHidden(this);
            }

            Destroy(gameObject);
        }

        public void AddShownHandler(DialogShownHandler handler)
        {
            _onShown += handler;
        }

        public void AddHiddenHandler(DialogHiddenHandler handler)
        {
            _onHidden += handler;
        }
    }
}
