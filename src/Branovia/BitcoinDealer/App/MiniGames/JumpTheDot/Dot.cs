/*
 * Simulates one bouncing dot along local y with its own gravity and reports each bounce, apex and
 * end of fall to a listener through events. While active, Update steps speed and height every
 * frame. When the dot reaches the floor while falling, it asks the bounce handler whether to fall
 * through; if not, it relaunches the dot with a random speed and slightly stronger gravity.
 * ResetDot restores the starting height, base gravity and green color.
 */
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.MiniGames.JumpTheDot {
    [RequireComponent (typeof(Image))]
    public class Dot : MonoBehaviour {
        public delegate bool DotBounceHandler (Dot dot);

        public delegate void DotEndFallHandler (Dot dot);

        public delegate void DotFallHandler (Dot dot);

        public event DotBounceHandler OnDotBounce;
        public event DotEndFallHandler OnDotEndFall;
        public event DotFallHandler OnDotFall;

        [Tooltip ("Order by DotColor enum")]
        [SerializeField]
        private Sprite[] _sprites;

        [SerializeField]
        private float _radius = 0.3f;

        [SerializeField]
        private float _minJumpInitSpeed = 10f;

        [SerializeField]
        private float _maxJumpInitSpeed = 15f;

        [SerializeField]
        private float _gravity = 15f;

        [SerializeField]
        private float _gravityGrow = 0.05f;

        [SerializeField]
        private float _floorY = -2f;

        [SerializeField]
        private float _endY = -3.5f;

        private Vector3 _initPosition;
        private DotColor _color;
        private float _currentGravity;
        private float _prevSpeedY;
        private float _currSpeedY;
        private float _currY;

        private bool _active;
        private bool _fallThru;

        private void Awake () {
            _initPosition = transform.localPosition;
            ResetDot ();
        }

        private void Update () {
            if (!_active) {
                return;
            }

            _prevSpeedY = _currSpeedY;
            _currSpeedY -= _currentGravity * Time.deltaTime;

            _currY += _currSpeedY * Time.deltaTime;
            SetPositionByCurrenValue ();

            // Bounce is checked only while falling and not already falling through, so it fires
            // once per floor contact.
            if (!_fallThru && _currSpeedY < 0 && _currY <= _floorY) {
                _fallThru = OnDotBounce (this);
                if (!_fallThru) {
                    Jump ();
                }
            } else if (_fallThru && _currY <= _endY) {
                // Raised on every active frame below _endY, so the handler has to deactivate the
                // dot, as DotGameController does through StopGame.
                OnDotEndFall (this);
            } else if (_prevSpeedY > 0 && _currSpeedY <= 0) {
                // Fires once per jump, on the frame the speed turns from positive to zero or
                // negative, that is at the apex.
                OnDotFall (this);
            }
        }

        public void ChangeColor () {
            // Random.Range with ints excludes the upper bound, so this picks a value from 1 to one
            // less than the DotColor count, never 0, and may repeat the current color.
            SetDotColor ((DotColor) Random.Range (1, System.Enum.GetValues (typeof (DotColor)).Length));
        }

        public void SetDotColor (DotColor color) {
            _color = color;
            GetComponent<Image> ().sprite = _sprites [(int) color];
        }

        public void FixDotPosition () {
            // With the defaults this puts the dot at -2 - 0.3 + 0.05 = -2.25, sunk into the floor
            // by just under its radius.
            _currY = _floorY - _radius + 0.05f;
            SetPositionByCurrenValue ();
        }

        private void Jump () {
            _currY = _floorY;
            SetPositionByCurrenValue ();
            // Gravity grows with each bounce: after four bounces with defaults it is 15.2, and a
            // launch at speed 12 then peaks about 12²/(2·15.2) ≈ 4.7 above the floor.
            _currentGravity += _gravityGrow;
            _currSpeedY = Random.Range (_minJumpInitSpeed, _maxJumpInitSpeed);
            StaticContainer.SoundPlayer.PlaySound ("25_jump", 1);
        }

        public void ResetDot () {
            _fallThru = false;
            _currSpeedY = 0;
            _currY = _initPosition.y;
            SetDotColor (DotColor.ColorGreen);
            SetPositionByCurrenValue ();
            _currentGravity = _gravity;
        }

        private void SetPositionByCurrenValue () {
            transform.localPosition = new Vector3 (_initPosition.x, _currY, _initPosition.z);
        }

        public void SetActive (bool active) {
            _active = active;
        }

        public DotColor Color {
            get { return _color; }
        }

        public float Radius {
            get { return _radius; }
        }
    }
}
