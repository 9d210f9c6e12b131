/*
 * Jumping runner of the dinosaur mini-game: a collision rectangle whose Y is integrated under
 * gravity, drawn through a Spine skeleton whose animations follow the jump phases. The jump button
 * calls Jump, which sets an upward speed, counts the jump and plays the take-off animations.
 * FixedUpdate pulls the rectangle back down and queues the fall animation on the way down. On
 * landing it resets the jump count and returns to walking. The transform is drawn offset from the
 * rectangle by _collideShift.
 */
using Branovia.BitcoinDealer.Library.Common;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.MiniGames.Dinosaur {
    [RequireComponent(typeof(SkeletonGraphic))]
    public class DinosaurChar : MonoBehaviour {
        private const string JumpAnimName = "jump";
        private const string JumpStartAnimName = "jump_move_up";
        private const string JumpFlyUpAnimName = "jump_fly_up";
        private const string JumpTopPositionAnimName = "jump_fly_top";
        private const string JumpFlyDownAnimName = "jump_fly_down";
        private const string JumpEndAnimName = "jump_move_down";
        private const string WalkAnimName = "walk";
    
        /// <summary>
        /// Only one jump can be in progress; Jump is ignored until landing resets the count.
        /// </summary>
        private const int MaxCurrentJumpsCount = 1;
    
        [SerializeField] private float _jumpInitSpeed = 10f;
        [SerializeField] private float _gravity = 15f;
        [SerializeField] private Rect _collideRect;
        [SerializeField] private Vector2 _collideShift = new Vector2(0.9f, 0.4f);
        [SerializeField] private Button _jumpButton;
    
        private SkeletonGraphic _anim;
        private float _floorY;
        private float _animTimeScale;
        private float _initZ;
    
        private int _currentJumpsCount = 0;
        private float _speedY;
    
        private bool _active;
    
        private void Awake() {
            _anim = GetComponent<SkeletonGraphic>();
            var dinosaurGameController = FindObjectOfType<DinosaurGameController>();
            _floorY = dinosaurGameController.FloorY;
            // Animation speed follows game speed; the default speed of 3 gives a time scale of 1.
            _animTimeScale = dinosaurGameController.GameSpeed / 3;
            _initZ = transform.localPosition.z;
            ResetChar();
        }

        private void Start() {
            _jumpButton.onClick.AddListener(Jump);
        }

        private void FixedUpdate() {
            float minY = _floorY + _collideShift.y;
            // This runs while airborne or still rising, whether or not the character is active.
            // With the defaults (speed 10, gravity 15), the jump peaks after about 0.67 s at about
            // 3.33 units.
            if (_collideRect.y > minY || _speedY > 0) {
                _speedY -= _gravity * Time.deltaTime;
                // The clamp keeps the rectangle from sinking below the floor line.
                _collideRect.y = System.Math.Max(_collideRect.y + _speedY * Time.deltaTime, minY);
                
                if (_currentJumpsCount > 0 && _speedY < 0 && !_anim.AnimationState.GetCurrent(0).Animation.Name.Equals(JumpFlyDownAnimName)) {
                    _anim.AnimationState.AddAnimation(0, JumpFlyDownAnimName, false, 0 );
                }
                SetPositionByRect();
            } else {
                if (_currentJumpsCount > 0) {
                    _currentJumpsCount = 0;
                    PlayEndJumpAnim();
                }
            }
        }
    
        private void Jump() {
            if (!_active) return;
            if (_currentJumpsCount >= MaxCurrentJumpsCount) return;
        
            _speedY = _jumpInitSpeed;
            _currentJumpsCount++;
            PlayStartJumpAnim();
            StaticContainer.SoundPlayer.PlaySound("07_click");
        }

        private void PlayStartJumpAnim() {
            _anim.AnimationState.SetAnimation(0, JumpStartAnimName, false);
            _anim.AnimationState.AddAnimation(0, JumpFlyUpAnimName, true, 0 );
    
        }

        private void PlayEndJumpAnim() {
            _anim.AnimationState.SetAnimation( 0, WalkAnimName, true );
        }
    
        public void ResetChar() {
            _speedY = 0;
            _currentJumpsCount = 0;
            _collideRect.y = _floorY + _collideShift.y;
            SetPositionByRect();
            _anim.AnimationState.SetAnimation(0, WalkAnimName, true );
        }

        private void SetPositionByRect() {
            transform.localPosition = new Vector3(_collideRect.position.x - _collideShift.x, _collideRect.position.y - _collideShift.y, _initZ);
        }
    
        public void SetActive(bool active) {
            _active = active;
            // A time scale of 0 freezes the skeleton while the game is stopped.
            _anim.timeScale = active ? _animTimeScale : 0;
        }
        
        public Rect CollideRect => _collideRect;
    }
}
