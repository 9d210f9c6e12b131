/*
 * The flat twin of GameMovingObjectZ: moves a transform in x and y, keeping its z, from a start
 * point through a middle point (on the quadratic Bezier curve) to a destination over Duration
 * seconds, then calls the completion callback.
 */
using Branovia.BitcoinDealer.Library.Utils;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.View
{
    public class GameMovingObject : MonoBehaviour
    {
        public delegate void OnComplete();

        [SerializeField]
        private float _duration = 0.6f;

        private Vector2 _startPosition;
        private Vector2 _middlePosition;
        private Vector2 _destPosition;
        private OnComplete _onComplete;
        private bool _active;
        private float _progress;

        public void Move(Vector2 start, Vector2 middle, Vector2 dest, OnComplete onComplete)
        {
            _startPosition = start;
            _middlePosition = middle;
            _destPosition = dest;
            _onComplete = onComplete;
            _progress = 0f;
            _active = true;

            ApplyPosition();
        }

        private void Update()
        {
            if (_active)
            {
                _progress = Mathf.Clamp01(_progress + Time.deltaTime / _duration);
                ApplyPosition();

                if (_progress >= 1f)
                {
                    _active = false;

                    if (_onComplete != null)
                    {
                        _onComplete();
                    }
                }
            }
        }

        private void ApplyPosition()
        {
            Vector2 position = MathA.Bezier(_startPosition, _middlePosition, _destPosition, _progress);
            transform.position = new Vector3(position.x, position.y, transform.position.z);
        }
    }
}
