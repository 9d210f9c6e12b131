/*
 * Turns a transform's Euler angles from start to destination over Duration seconds, by straight
 * interpolation or, when middle angles are given, through MathA.Bezier. Rotate stores the angles
 * and arms Update, which advances a 0–1 progress each frame. UpdateProgress eases that progress
 * through the optional interpolator and applies the angles in local or world space. When progress
 * reaches 1 it stops and calls the completion callback.
 */
using System;
using Branovia.BitcoinDealer.Library.Collections;
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.View
{
    public class GameRotatingObject : MonoBehaviour, IPoolable
    {
        public delegate void OnComplete();

        [SerializeField]
        private float _duration = 0.6f;

        private IInterpolator _interpolator;
        private Vector3 _startAngles;
        /// <summary>
        /// Vector3.negativeInfinity marks the absence of middle angles, and only the x component is
        /// tested for it.
        /// </summary>
        private Vector3 _middleAngles;
        private Vector3 _destAngles;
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
            set
            {
                // Setting progress applies the angles at once, and setting it to 1 also fires the
                // completion callback, even after Stop.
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

        public void Rotate(Vector3 start, Vector3 dest, OnComplete onComplete = null)
        {
            Rotate(start, Vector3.negativeInfinity, dest, onComplete);
        }

        public void Rotate(Vector3 start, Vector3 middle, Vector3 dest, OnComplete onComplete)
        {
            // Reset applies angles computed from the previous call, which the ApplyRotation call
            // below overwrites.
            Reset();

            _startAngles = start;
            _middleAngles = middle;
            _destAngles = dest;
            _onComplete = onComplete;

            ApplyRotation(_startAngles);

            // A zero or negative duration sets progress to 1, so the object snaps to dest and
            // onComplete runs before Rotate returns.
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
                _progress = Mathf.Clamp01(Progress + Time.deltaTime / Duration);
                UpdateProgress();
            }
        }

        private void UpdateProgress()
        {
            float a = (_interpolator != null) ? _interpolator.Apply(_progress) : _progress;

            if (Single.IsNegativeInfinity(_middleAngles.x))
            {
                // The angles are lerped per component rather than along the shortest arc: going
                // from 0 to 350 passes 175 at the midpoint, so the object turns 350 degrees
                // instead of 10 degrees back.
                ApplyRotation(Vector3.Lerp(_startAngles, _destAngles, a));
            }
            else
            {
                ApplyRotation(MathA.Bezier(_startAngles, _middleAngles, _destAngles, a));
            }

            if (Progress >= 1f)
            {
                // This flag is cleared before the callback, so a callback that starts a new Rotate
                // keeps that rotation running.
                _active = false;

                if (_onComplete != null)
                {
                    _onComplete();
                }
            }
        }

        private void ApplyRotation(Vector3 rotation)
        {
            if (Local)
            {
                transform.localEulerAngles = rotation;
            }
            else
            {
                transform.eulerAngles = rotation;
            }
        }

        public void Reset()
        {
            Progress = 0f;
        }
    }
}
