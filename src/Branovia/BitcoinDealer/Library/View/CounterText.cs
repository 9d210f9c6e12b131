/*
 * A Text showing a number through a format string. SetRealValue shows the value at once, or
 * animated: the shown number then counts toward the value over the count duration.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.View
{
    [RequireComponent(typeof(Text))]
    public class CounterText : MonoBehaviour
    {
        [SerializeField]
        private float _countDuration = 1f;

        private string _format;
        private long _realValue;
        private long _startValue;
        private long _shownValue;
        private float _progress = 1f;

        public string Format
        {
            set { _format = value; }
        }

        public void SetRealValue(long value, bool animated)
        {
            _realValue = value;
            _startValue = _shownValue;
            _progress = animated ? 0f : 1f;

            ShowValue();
        }

        private void Update()
        {
            if (_progress < 1f)
            {
                _progress = Mathf.Clamp01(_progress + Time.deltaTime / _countDuration);
                ShowValue();
            }
        }

        private void ShowValue()
        {
            _shownValue = _startValue + (long) ((_realValue - _startValue) * (double) _progress);
            GetComponent<Text>().text = string.IsNullOrEmpty(_format) ? _shownValue.ToString() : string.Format(_format, _shownValue);
        }
    }
}
