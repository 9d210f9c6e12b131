/*
 * Lets the player type a count on an on-screen Keyboard: the digit and delete callbacks rebuild
 * the count in base ten, and the caret blinks while the keyboard is visible. After every view
 * update a coroutine waits for the frame to finish, measures the count text and moves the caret to
 * its end. The caret's y position comes from the position recorded in Awake.
 */
using System.Collections;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.View
{
    public class KeyboardChooseCountView : ChooseCountView, Keyboard.ICallback
    {
        [SerializeField]
        private Button _keyboardButton;
        [SerializeField]
        private Keyboard _keyboard;

        [SerializeField]
        private GameObject _caretObject;
        private Vector2 _caretInitPosition;

        private Coroutine _caretUpdateCoroutine;

        private void Awake()
        {
            _caretInitPosition = _caretObject.transform.localPosition;

            // No blink coroutine exists yet at this point, so this call only hides the caret.
            OnVisibilityChanged(false);
        }

        protected override void Start()
        {
            base.Start();

            if (_keyboardButton != null)
            {
                _keyboardButton.onClick.AddListener(() => _keyboard.Show());
            }

            if (_keyboard != null)
            {
                _keyboard.Callback = this;
                _keyboard.HideImmediately();
            }
        }

        #region Keyboard.ICallback
        public void OnNumberInput(int number)
        {
            // This appends a digit: a count of 12 with input 3 becomes 123.
            SetCount(Count * 10 + number);
        }

        public void OnDeleteNumber()
        {
            // Integer division drops the last digit, so 123 becomes 12 and 0 stays 0.
            SetCount(Count / 10);
        }

        public void OnVisibilityChanged(bool visible)
        {
            if (visible)
            {
                if (_caretUpdateCoroutine != null)
                {
                    StopCoroutine(_caretUpdateCoroutine);
                }
                _caretUpdateCoroutine = StartCoroutine(BlinkCaret());
            }
            else
            {
                if (_caretUpdateCoroutine != null)
                {
                    StopCoroutine(_caretUpdateCoroutine);
                    _caretUpdateCoroutine = null;
                }

                _caretObject.SetActive(false);
            }
        }
        #endregion

        protected override void UpdateView()
        {
            base.UpdateView();

            StartCoroutine(UpdateCaretPosition());
        }

        private IEnumerator UpdateCaretPosition()      
        {
            // Waiting lets the text show the new count before its width is measured.
            yield return new WaitForEndOfFrame();

            float textWidth = ViewUtils.GetOneLineTextWidth(CountText.GetComponent<Text>());
            float sizeDeltaX = CountText.GetComponent<RectTransform>().sizeDelta.x;

            // The caret goes at half the width, capped by the rect width and multiplied by the
            // scale. Text 80 wide in a 120-wide rect at scale 1 puts the caret at x 40, which is
            // the text's right edge when the text is centered.
            float x = Mathf.Min(textWidth, sizeDeltaX) / 2 * CountText.transform.localScale.x;

            _caretObject.transform.localPosition = new Vector3(x, _caretInitPosition.y);
        }

        /// <summary>
        /// This loop runs until OnVisibilityChanged(false) stops it, showing the caret for 0.3 s
        /// and hiding it for 0.2 s in a 0.5 s cycle.
        /// </summary>
        private IEnumerator BlinkCaret()
        {
            while (true)
            {
                _caretObject.SetActive(true);

                yield return new WaitForSeconds(0.3f);

                _caretObject.SetActive(false);

                yield return new WaitForSeconds(0.2f);
            }
        }

        public Keyboard Keyboard
        {
            get { return _keyboard; }
            set
            {
                _keyboard = value;

                if (_keyboard != null)
                {
                    _keyboard.Callback = this;
                }

                // The caret follows the new keyboard's current visibility, and a null keyboard
                // hides it.
                OnVisibilityChanged(_keyboard != null && _keyboard.Visible);
            }
        }
    }
}
