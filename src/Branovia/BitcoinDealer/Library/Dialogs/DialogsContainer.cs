/*
 * The scene's dialog layer. ShowDialog puts an instantiated dialog on top and keeps it in the list
 * of open dialogs until it is hidden; count listeners hear the number of open dialogs after every
 * change. The back key hides the top dialog. Toasts and the one- and two-button message dialogs
 * are made from the container's own prefabs, their texts localised with their arguments.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class DialogsContainer : MonoBehaviour
    {
        [SerializeField]
        private GameObject _toastPrefab;
        [SerializeField]
        private GameObject _oneButtonDialogPrefab;
        [SerializeField]
        private GameObject _twoButtonsDialogPrefab;

        private readonly List<Dialog> _dialogs = new List<Dialog>();
        private UnityAction<int> _onCountChanged;

        protected void ShowDialog(GameObject dialogObject)
        {
            Dialog dialog = dialogObject.GetComponent<Dialog>();
            _dialogs.Add(dialog);
            dialog.AddHiddenHandler(OnDialogHidden);
            dialog.Show((RectTransform) transform);
            NotifyCountChanged();
        }

        private void OnDialogHidden(Dialog dialog)
        {
            _dialogs.Remove(dialog);
            NotifyCountChanged();
        }

        private void NotifyCountChanged()
        {
            if (_onCountChanged != null)
            {
                _onCountChanged(_dialogs.Count);
            }
        }

        /// <summary>
        /// True when a dialog was open, so the back key was used here.
        /// </summary>
        public bool OnBackKey()
        {
            if (_dialogs.Count == 0)
            {
                return false;
            }

            _dialogs[_dialogs.Count - 1].Hide();
            return true;
        }

        public void AddCountChangeListener(UnityAction<int> listener)
        {
            _onCountChanged += listener;
        }

        public void ShowToast(string textKey, params object[] args)
        {
            // Without arguments the text is shown as it is, not through string.Format.
            Instantiate(_toastPrefab).GetComponent<Toast>().Show((RectTransform) transform, textKey, args.Length > 0 ? args : null);
        }

        public void ShowOneButtonDialog(string titleKey, string messageKey, UnityAction onOk = null)
        {
            ShowOneButtonDialog(titleKey, null, messageKey, null, onOk);
        }

        public void ShowOneButtonDialog(string titleKey, object[] titleArgs, string messageKey, object[] messageArgs, UnityAction onOk)
        {
            GameObject dialogObject = Instantiate(_oneButtonDialogPrefab);
            dialogObject.GetComponent<OneButtonDialog>().Setup(titleKey, titleArgs, messageKey, messageArgs, onOk);
            ShowDialog(dialogObject);
        }

        public void ShowTwoButtonsDialog(string titleKey, string messageKey, UnityAction onYes, UnityAction onNo = null)
        {
            ShowTwoButtonsDialog(titleKey, null, messageKey, null, onYes, onNo);
        }

        public void ShowTwoButtonsDialog(string titleKey, object[] titleArgs, string messageKey, object[] messageArgs,
            UnityAction onYes, UnityAction onNo = null)
        {
            GameObject dialogObject = Instantiate(_twoButtonsDialogPrefab);
            TwoButtonsDialog dialog = dialogObject.GetComponent<TwoButtonsDialog>();
            dialog.Setup(titleKey, titleArgs, messageKey, messageArgs, onYes);
            dialog.SetNegativeHandler(onNo);
            ShowDialog(dialogObject);
        }
    }
}
