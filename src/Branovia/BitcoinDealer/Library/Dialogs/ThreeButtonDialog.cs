/*
 * A dialog with a localised title and message and positive, neutral and negative buttons, set up
 * through chained calls. Each button hides the dialog; the positive and negative ones then run
 * their handlers.
 */
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    /// <summary>
    /// Start adds the button listeners, and the chained calls set text, neutral visibility and
    /// handlers, so the chain can run before or after Start. Each listener calls Hide first, so
    /// Dialog tells its hidden handlers and queues the object's destruction. Only then does it read
    /// and run the matching handler field.
    /// </summary>
    public class ThreeButtonDialog : Dialog
    {
        public delegate void PositiveHandler();

        public delegate void NegativeHandler();

        [SerializeField]
        private LocalizedText _titleText;
        [SerializeField]
        private LocalizedText _messageText;
        [SerializeField]
        private Button _positiveButton;
        [SerializeField]
        private Button _neutralButton;
        [SerializeField]
        private Button _negativeButton;

        private PositiveHandler _onPositive;
        private NegativeHandler _onNegative;

        protected override void Start()
        {
            base.Start();
            // The handler runs after Hide within the same click. Unity destroys the object only
            // after the current frame's update, so this code still runs.
            _positiveButton.onClick.AddListener(() =>
            {
                Hide();
                // The field is read at click time, so handlers added after Start still run, and a
                // dialog without one only closes.
                if (_onPositive != null)
                {
                    _onPositive();
                }
            });
            _neutralButton.onClick.AddListener(Hide);
            _negativeButton.onClick.AddListener(() =>
            {
                Hide();
                if (_onNegative != null)
                {
                    _onNegative();
                }
            });
        }

        public ThreeButtonDialog SetTitle(string titleKey)
        {
            _titleText.SetText(titleKey);
            return this;
        }

        public ThreeButtonDialog SetMessage(string messageKey)
        {
            _messageText.SetText(messageKey);
            return this;
        }

        public ThreeButtonDialog SetNeutralEnabled(bool neutralEnabled)
        {
            // A deactivated neutral button cannot be clicked, but its Hide listener stays, so
            // enabling it again restores it.
            _neutralButton.gameObject.SetActive(neutralEnabled);
            return this;
        }

        public ThreeButtonDialog AddPositiveHandler(PositiveHandler handler)
        {
            // Handlers accumulate: adding the same one twice runs it twice, and adding null leaves
            // the chain as it was.
            _onPositive += handler;
            return this;
        }

        public ThreeButtonDialog AddNegativeHandler(NegativeHandler handler)
        {
            _onNegative += handler;
            return this;
        }
    }
}
