/*
 * Shows a count chosen within a minimum and a maximum, its rate and the result the converter
 * gives for them (rate times count without a converter), each through a format key. Every count
 * change, Setup included, is kept within the bounds, redrawn and reported to OnCountChanged.
 */
using Branovia.BitcoinDealer.Library.Utils;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class ChooseCountView : MonoBehaviour
    {
        public delegate void CountChangedHandler(long count, long rate);

        public delegate long ResultConverter(long rate, long count);

        [SerializeField]
        private LocalizedText _rateText;
        [SerializeField]
        private LocalizedText _countText;
        [SerializeField]
        private LocalizedText _resultText;

        public event CountChangedHandler OnCountChanged;

        private long _rate;
        private long _count;
        private long _minCount;
        private long _maxCount;
        private ResultConverter _converter;

        protected virtual void Start()
        {
            UpdateView();
        }

        public void Setup(long rate, long minCount, long maxCount, ResultConverter converter)
        {
            _rate = rate;
            _minCount = minCount;
            _maxCount = maxCount;
            _converter = converter;

            SetCount(_count);
        }

        protected void SetCount(long count)
        {
            _count = MathA.Clamp(count, _minCount, _maxCount);

            UpdateView();

            if (OnCountChanged != null)
            {
                OnCountChanged(_count, _rate);
            }
        }

        protected virtual void UpdateView()
        {
            _rateText.SetText(RateTextKey, _rate);
            _countText.SetText(CountTextKey, _count);
            _resultText.SetText(ResultTextKey, _converter != null ? _converter(_rate, _count) : _rate * _count);
        }

        public long Count
        {
            get { return _count; }
        }

        public long Rate
        {
            get { return _rate; }
        }

        public string RateTextKey { private get; set; }

        public string CountTextKey { private get; set; }

        public string ResultTextKey { private get; set; }

        public LocalizedText CountText
        {
            get { return _countText; }
        }
    }
}
