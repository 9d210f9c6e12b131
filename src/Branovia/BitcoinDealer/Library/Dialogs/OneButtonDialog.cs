/*
 * The container's message dialog: a localised title and message and one button that hides the
 * dialog and then runs its handler.
 */
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class OneButtonDialog : Dialog
    {
        [SerializeField]
        private LocalizedText _titleText;
        [SerializeField]
        private LocalizedText _messageText;
        [SerializeField]
        private Button _positiveButton;

        private UnityAction _onPositive;

        protected override void Start()
        {
            base.Start();
            _positiveButton.onClick.AddListener(() => HideAndRun(_onPositive));
        }

        /// <summary>
        /// Null arguments show a text as it is; otherwise it is formatted with them.
        /// </summary>
        public void Setup(string titleKey, object[] titleArgs, string messageKey, object[] messageArgs, UnityAction onPositive)
        {
            _titleText.SetText(titleKey, titleArgs);
            _messageText.SetText(messageKey, messageArgs);
            _onPositive = onPositive;
        }

        protected void HideAndRun(UnityAction handler)
        {
            Hide();

            if (handler != null)
            {
                handler();
            }
        }
    }
}
