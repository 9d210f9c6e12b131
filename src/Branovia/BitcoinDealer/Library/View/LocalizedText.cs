/*
 * Fills a Text with localized strings in one of four modes chosen by the last Set call: exact
 * text, one key with optional format arguments, several keys joined by a delimiter, or several
 * keys inserted into a format base. Each Set method resets the shared state and the key list, then
 * calls UpdateText. UpdateText looks each key up through StaticContainer.LocaleHelper and writes
 * the result through the overridable ApplyText.
 */
using System.Collections.Generic;
using System.Text;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.View
{
    public class LocalizedText : MonoBehaviour
    {
        [SerializeField]
        private string _textKey = string.Empty;

        /// <summary>
        /// Each entry pairs a text key with its format arguments; null arguments mean the localized
        /// text is used without string.Format.
        /// </summary>
        private List<Tuple<string, object[]>> _textKeyArgsPairList = new List<Tuple<string, object[]>>(); 

        /// <summary>
        /// A null or empty value selects join mode; otherwise this is a format string whose {0},
        /// {1} and further slots receive the localized texts in order.
        /// </summary>
        private string _formattedBase;
        private string _delimeter;

        private string _exactText = string.Empty;

        /// <summary>
        /// False means exact-text mode, where keys are ignored until a Set call other than
        /// SetExactText.
        /// </summary>
        private bool _enabled = true;

        /// <summary>
        /// UpdateText sets this flag, so Start won't overwrite text that an earlier call already
        /// assigned with the serialized key.
        /// </summary>
        private bool _textApplied;

        private void Start()
        {
            if (_textApplied) return;

            SetText(_textKey);
            UpdateText();
        }

        public void SetExactText(string text)
        {
            // The key list and format base are kept, but every later UpdateText keeps showing this
            // exact text.
            _enabled = false;
            _exactText = text;

            UpdateText();
        }

        public void SetText(string textKey)
        {
            _enabled = true;
            _formattedBase = string.Empty;
            _delimeter = string.Empty;
            _textKeyArgsPairList.Clear();
            // Because the arguments are null, a localized text containing braces is shown as is
            // instead of going through string.Format.
            _textKeyArgsPairList.Add(new Tuple<string, object[]>(textKey, null));

            UpdateText();
        }

        public void SetText(string textKey, params object[] args)
        {
            _enabled = true;
            _formattedBase = string.Empty;
            _delimeter = string.Empty;
            _textKeyArgsPairList.Clear();
            _textKeyArgsPairList.Add(new Tuple<string, object[]>(textKey, args));

            UpdateText();
        }

        /// <summary>
        /// A delimiter of ", " with keys a and b gives the text of a, then ", ", then the text of
        /// b.
        /// </summary>
        public void SetMultiText(string delimiter, params string[] textKeys)
        {
            _enabled = true;
            _formattedBase = null;
            _delimeter = delimiter;

            _textKeyArgsPairList.Clear();

            foreach (string s in textKeys)
            {
                _textKeyArgsPairList.Add(new Tuple<string, object[]>(s, null));
            }

            UpdateText();
        }

        public void SetMultiText(string delimiter, params Tuple<string, object[]>[] textData)
        {
            _enabled = true;
            _formattedBase = null;
            _delimeter = delimiter;

            _textKeyArgsPairList.Clear();
            _textKeyArgsPairList.AddRange(textData);

            UpdateText();
        }

        /// <summary>
        /// A base of "{0}: {1}" with two keys puts their localized texts into the two slots, and an
        /// empty base falls back to join mode with no delimiter.
        /// </summary>
        public void SetFormattedMultiText(string formatedBase, params string[] textKeys)
        {
            _enabled = true;
            _formattedBase = formatedBase;
            _delimeter = string.Empty;

            _textKeyArgsPairList.Clear();

            foreach (string s in textKeys)
            {
                _textKeyArgsPairList.Add(new Tuple<string, object[]>(s, null));
            }

            UpdateText();
        }

        public void SetFormattedMultiText(string formatedBase, Tuple<string, object[]>[] textData)
        {
            _enabled = true;
            _formattedBase = formatedBase;
            _delimeter = string.Empty;

            _textKeyArgsPairList.Clear();
            _textKeyArgsPairList.AddRange(textData);

            UpdateText();
        }

        public void UpdateText()
        {
            _textApplied = true;

            if (!_enabled)
            {
                ApplyText(_exactText);
                return;
            }

            if (string.IsNullOrEmpty(_formattedBase))
            {
                StringBuilder sb = new StringBuilder();

                for (int i = 0; i < _textKeyArgsPairList.Count; i++)
                {
                    Tuple<string, object[]> textKeyArgsPair = _textKeyArgsPairList[i];

                    // Arguments are used only with a non-empty key. An empty or null key
                    // contributes an empty string but still receives a delimiter, so keys a, empty
                    // and b joined with "-" give the text of a followed by "--" and the text of b.
                    if (!string.IsNullOrEmpty(textKeyArgsPair.Item1) && textKeyArgsPair.Item2 != null)
                    {
                        sb.Append(string.Format(StaticContainer.LocaleHelper.GetText(textKeyArgsPair.Item1), textKeyArgsPair.Item2));
                    }
                    else if (!string.IsNullOrEmpty(textKeyArgsPair.Item1))
                    {
                        sb.Append(StaticContainer.LocaleHelper.GetText(textKeyArgsPair.Item1));
                    }
                    else
                    {
                        sb.Append(string.Empty);
                    }

                    // The delimiter goes only between entries and never after the last one.
                    if (i < _textKeyArgsPairList.Count - 1)
                    {
                        sb.Append(_delimeter);
                    }
                }

                ApplyText(sb.ToString());
            }
            else
            {
                string[] texts = new string[_textKeyArgsPairList.Count];

                for (int i = 0; i < _textKeyArgsPairList.Count; i++)
                {
                    Tuple<string, object[]> textKeyArgsPair = _textKeyArgsPairList[i];

                    if (!string.IsNullOrEmpty(textKeyArgsPair.Item1) && textKeyArgsPair.Item2 != null)
                    {
                        texts[i] = string.Format(StaticContainer.LocaleHelper.GetText(textKeyArgsPair.Item1), textKeyArgsPair.Item2);
                    }
                    else if (!string.IsNullOrEmpty(textKeyArgsPair.Item1))
                    {
                        texts[i] = StaticContainer.LocaleHelper.GetText(textKeyArgsPair.Item1);
                    }
                    else
                    {
                        texts[i] = string.Empty;
                    }
                }

                ApplyText(string.Format(_formattedBase, texts));
            }

        }

        /// <summary>
        /// The Text is fetched on every call, and a subclass can override this method to send the
        /// text elsewhere.
        /// </summary>
        protected virtual void ApplyText(string text)
        {
            Text textComponent = GetComponent<Text>();            

            textComponent.text = text;
        }
    }
}
