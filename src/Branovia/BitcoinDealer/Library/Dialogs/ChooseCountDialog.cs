/*
 * A dialog for choosing a count on its count view. Setup passes the rate, the bounds and the
 * result converter to the view; every count change reaches OnCountChanged. Accept gives the rate
 * and count to the apply handler and hides the dialog; cancel only hides it.
 */
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class ChooseCountDialog : Dialog
    {
        public delegate void ApplyHandler(long rate, long count);

        [SerializeField]
        private KeyboardChooseCountView _countView;
        [SerializeField]
        private Button _acceptButton;
        [SerializeField]
        private Button _cancelButton;

        private ApplyHandler _onApply;

        private void Awake()
        {
            _countView.OnCountChanged += OnCountChanged;
        }

        protected override void Start()
        {
            base.Start();
            _acceptButton.onClick.AddListener(() =>
            {
                _onApply(_countView.Rate, _countView.Count);
                Hide();
            });
            _cancelButton.onClick.AddListener(Hide);
        }

        public void Setup(long rate, long minCount, long maxCount, ChooseCountView.ResultConverter converter)
        {
            _countView.Setup(rate, minCount, maxCount, converter);
        }

        public void SetApplyHandler(ApplyHandler onApply)
        {
            _onApply = onApply;
        }

        protected virtual void OnCountChanged(long count, long rate)
        {
        }

        protected ChooseCountView CountView
        {
            get { return _countView; }
        }
    }
}
