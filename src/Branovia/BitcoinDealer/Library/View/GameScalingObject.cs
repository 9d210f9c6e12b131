/*
 * Tweens localScale from a start scale, given or taken from the current one, to a destination over
 * Duration seconds, all inside Update. Each frame it advances a 0–1 progress, eases it through the
 * optional interpolator, lerps the scale and calls the callback once progress reaches 1.
 */
using Branovia.BitcoinDealer.Library.Collections;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.View
{
    public class GameScalingObject : MonoBehaviour, IPoolable
    {
        public delegate void OnComplete();

        [SerializeField]
        private float _duration = 0.6f;

        private IInterpolator _interpolator;
        private Vector3 _startScale;
        private Vector3 _destScale;
        private OnComplete _onComplete;
        private bool _active;
        private float _progress;

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public IInterpolator Interpolator
        {
            get { return _interpolator; }
            set { _interpolator = value; }
        }

        public void Scale(Vector3 dest, OnComplete onComplete = null)
        {
            Reset();

            // This overload starts from the object's present scale, so an interrupted tween
            // continues from wherever it stopped.
            _startScale = transform.localScale;
            _destScale = dest;
            _onComplete = onComplete;

            transform.localScale = _startScale;

            _active = true;
        }

        public void Scale(Vector3 start, Vector3 dest, OnComplete onComplete = null)
        {
            Reset();

            _startScale = start;
            _destScale = dest;
            _onComplete = onComplete;

            transform.localScale = _startScale;

            _active = true;
        }

        public void Stop()
        {
            _active = false;
        }

        private void Update()
        {
            if (_active)
            {
                // With a Duration of 0 the step is infinite and Clamp01 turns the result into 1,
                // so the tween ends on the first Update.
                _progress = Mathf.Clamp01(_progress + Time.deltaTime / Duration);

                float a = (_interpolator != null) ? _interpolator.Apply(_progress) : _progress;
                transform.localScale = Vector3.Lerp(_startScale, _destScale, a);

                if (_progress >= 1f)
                {
                    // This flag is cleared before the callback, so a callback that calls Scale
                    // again keeps the new tween active.
                    _active = false;

                    if (_onComplete != null)
                    {
                        _onComplete();
                    }
                }
            }
        }

        /// <summary>
        /// Only progress is rewound here; the current scale and the callback stay unchanged.
        /// </summary>
        public void Reset()
        {
            _progress = 0f;
        }
    }
}
