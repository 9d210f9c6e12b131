/*
 * Moves a transform from a start point to a destination over Duration seconds, on a straight line
 * or, when a middle point is given, through MathA.Bezier. Move stores the endpoints and arms
 * Update, which advances a 0–1 progress each frame. UpdateProgress eases that progress through the
 * optional interpolator and applies the position in local or world space. When progress reaches 1
 * it stops and calls the completion callback.
 */
using System;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.View
{
    public class GameMovingObjectZ : MonoBehaviour, IPoolable
    {
        public delegate void OnComplete();

        [SerializeField]
        private float _duration = 0.6f;

        private IInterpolator _interpolator;
        private Vector3 _startPosition;
        /// <summary>
        /// Vector3.negativeInfinity marks the absence of a middle point, and UpdateProgress tests
        /// only its x component to choose the straight line.
        /// </summary>
        private Vector3 _middlePosition;
        private Vector3 _destPosition;
        private OnComplete _onComplete;
        private bool _active;
        private float _progress;
        private bool _local;

        public float Duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public float Progress
        {
            get { return _progress; }
            // Setting progress repositions the object at once, and setting it to 1 also fires the
            // completion callback, even after Stop.
            set
            {
                _progress = Mathf.Clamp01(value);
                UpdateProgress();
            }
        }

        public IInterpolator Interpolator
        {
            get { return _interpolator; }
            set { _interpolator = value; }
        }

        public bool Local
        {
            get { return _local; }
            set { _local = value; }
        }

        public void Move(Vector3 start, Vector3 dest, OnComplete onComplete)
        {
            Move(start, Vector3.negativeInfinity, dest, onComplete);
        }

        public void Move(Vector3 start, Vector3 middle, Vector3 dest, OnComplete onComplete)
        {
            // Reset applies a position computed from the previous endpoints, which the
            // ApplyPosition call below then overwrites.
            Reset();

            _startPosition = start;
            _middlePosition = middle;
            _destPosition = dest;
            _onComplete = onComplete;

            ApplyPosition(_startPosition);

            // With a zero or negative duration progress becomes 1, so UpdateProgress places the
            // object at dest and calls onComplete before Move returns.
            if (Duration > 0f)
            {
                _progress = 0f;
                _active = true;
            }
            else
            {
                _progress = 1f;
                _active = false;
            }

            UpdateProgress();
        }

        public void Stop()
        {
            _active = false;
        }

        private void Update()
        {
            if (_active)
            {
                // With a Duration of 0.6 and 0.02 s frames, each frame adds about 0.033, so the
                // move finishes after roughly 30 frames.
                _progress = Mathf.Clamp01(Progress + Time.deltaTime / Duration);
                UpdateProgress();
            }
        }

        private void UpdateProgress()
        {
            float a = (_interpolator != null) ? _interpolator.Apply(_progress) : _progress;

            if (Single.IsNegativeInfinity(_middlePosition.x))
            {
                ApplyPosition(Vector3.Lerp(_startPosition, _destPosition, a));
            }
            else
            {
                ApplyPosition(MathA.Bezier(_startPosition, _middlePosition, _destPosition, a));
            }

            if (Progress >= 1f)
            {
                // This flag is cleared before the callback runs, so a callback that starts a new
                // Move leaves that new move running.
                _active = false;

                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
        }

        private void ApplyPosition(Vector3 position)
        {
            if (Local)
            {
                transform.localPosition = position;
            }
            else
            {
                transform.position = position;
            }
        }

        public void Reset()
        {
            Progress = 0f;
        }
    }
}
