/*
 * Obstacle in the dinosaur mini-game whose position is driven by a collision rectangle. Setup
 * sizes the rectangle from the sprite at a given left X on the floor. While active, FixedUpdate
 * moves the rectangle left at the controller's game speed and keeps the transform centred on it.
 * When the rectangle's right edge passes half the controller width left of its origin,
 * OnDisposeXReached is raised so the owner can recycle the barrier; FallLeft and FallRight tip it
 * over after a hit.
 */
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.MiniGames.Dinosaur {
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(GameRotatingObject))]
    public class Barrier : MonoBehaviour {
        public delegate void BerrierDiposeXReachedHandler(Barrier barrier);
    
        public event BerrierDiposeXReachedHandler OnDisposeXReached;
        
        private float _disposeX;
        private float _speed;
        private float _floorY;
        private float _initZ;
    
        private Rect _collideRect;
        
        private bool _active;
    
        private void Awake() {
            var dinosaurGameController = FindObjectOfType<DinosaurGameController>();
            _speed = dinosaurGameController.GameSpeed;
            _floorY = dinosaurGameController.FloorY;
            _disposeX = -dinosaurGameController.Width / 2;
            _initZ = transform.localPosition.z;
        }
    
        public void Setup(Sprite sprite, float xLeft) {
            // Pivot, rotation and angles are reset because a pooled barrier may have been tipped
            // over by FallLeft or FallRight in an earlier run.
            GetComponent<RectTransform>().pivot = new Vector2(0.5f, 0.5f);
            GetComponent<GameRotatingObject>().Stop();
            transform.localEulerAngles = Vector3.zero;
            var spriteWidth = sprite.bounds.size.x * transform.localScale.x;
            var spriteHeight = sprite.bounds.size.y * transform.localScale.y;

            GetComponent<Image>().sprite = sprite;
            GetComponent<Image>().SetNativeSize();
            _collideRect = new Rect(xLeft, _floorY, spriteWidth, spriteHeight);
            SetPositionByRect();
        }
    
        private void FixedUpdate() {
            if (!_active) return;
        
            var distance = _speed * Time.deltaTime;
        
            _collideRect.x -= distance;
            SetPositionByRect();
            // This is raised on every fixed step while the barrier is past the line, so the
            // listener has to unsubscribe or deactivate it.
            if (_collideRect.x + _collideRect.width < _disposeX) {
                OnDisposeXReached?.Invoke(this);
            }
        }

        private void SetPositionByRect() {
            transform.localPosition = new Vector3(_collideRect.center.x, _collideRect.center.y, _initZ);
        }
    
        public void SetActive(bool active) {
            _active = active;
        }

        public void FallLeft() {
            // Moving the pivot to the bottom-left corner and placing that corner at the
            // rectangle's minimum keeps the image in place, so the 90-degree turn tips it over its
            // left edge.
            GetComponent<RectTransform>().pivot = new Vector2(0f, 0f);
            transform.localPosition = new Vector3(_collideRect.xMin, _collideRect.yMin, _initZ);
            GetComponent<GameRotatingObject>().Rotate(Vector3.zero, new Vector3(0f, 0f, 90f));
        }

        public void FallRight() {
            GetComponent<RectTransform>().pivot = new Vector2(1f, 0f);
            transform.localPosition = new Vector3(_collideRect.xMax, _collideRect.yMin, _initZ);
            GetComponent<GameRotatingObject>().Rotate(Vector3.zero, new Vector3(0f, 0f, -90f));
        }
        
        public Rect CollideRect => _collideRect;
    }
}
