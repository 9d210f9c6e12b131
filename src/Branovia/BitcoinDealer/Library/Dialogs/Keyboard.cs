/*
 * An on-screen number pad: the digit buttons (indexed by their digit) and the delete button report
 * to the callback, which also hears when the pad is shown or hidden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class Keyboard : MonoBehaviour
    {
        public interface ICallback
        {
            void OnNumberInput(int number);

            void OnDeleteNumber();

            void OnVisibilityChanged(bool visible);
        }

        [SerializeField]
        private Button[] _numberButtons;
        [SerializeField]
        private Button _deleteButton;

        private ICallback _callback;

        private void Awake()
        {
            for (int i = 0; i < _numberButtons.Length; i++)
            {
                int number = i;
                _numberButtons[i].onClick.AddListener(() => _callback.OnNumberInput(number));
            }
            _deleteButton.onClick.AddListener(() => _callback.OnDeleteNumber());
        }

        public void Show()
        {
            SetVisible(true);
        }

        public void HideImmediately()
        {
            SetVisible(false);
        }

        private void SetVisible(bool visible)
        {
            gameObject.SetActive(visible);

            // A dialog may hide its keyboard before a count view has become its callback.
            if (_callback != null)
            {
                _callback.OnVisibilityChanged(visible);
            }
        }

        public ICallback Callback
        {
            set { _callback = value; }
        }

        public bool Visible
        {
            get { return gameObject.activeSelf; }
        }
    }
}
