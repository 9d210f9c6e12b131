/*
 * Shows one tic-tac-toe cell and reports clicks on it. Its inspector-set position is the board
 * index TicTacToeGame uses, and Setup switches the image between a transparent placeholder and the
 * X or O sprite.
 */
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.MiniGames.TicTacToe
{
    [RequireComponent(typeof(Image))]
    [RequireComponent(typeof(Button))]
    public class SignView : MonoBehaviour
    {
        /// <summary>
        /// White with zero alpha, so an empty cell still takes clicks but draws nothing.
        /// </summary>
        private static readonly Color TransparentColor = new Color(1, 1, 1, 0);

        public delegate void ClickedHandler(SignView view);

        public event ClickedHandler OnClick;

        [SerializeField]
        private int _position;
        [Tooltip("Order by Sign enum")]
        [SerializeField]
        private Sprite[] _signSprites;

        private Image _image;
        private Sign _sign;

        private void Awake()
        {
            // Cached in Awake, because Setup relies on it.
            _image = GetComponent<Image>();
        }

        private void Start()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                if (OnClick != null)
                {
                    OnClick(this);
                }
            });
        }

        public void Setup(Sign sign)
        {
            _sign = sign;
            UpdateView();
        }

        private void UpdateView()
        {
            switch (_sign)
            {
                case Sign.None:
                    _image.color = TransparentColor;
                    break;
                case Sign.X:
                case Sign.O:
                    _image.color = Color.white;
                    // The sprite array is indexed by the Sign value, so it needs entries up to O's
                    // value.
                    _image.sprite = _signSprites[(int)_sign];
                    break;
            }
        }

        public int Position
        {
            get { return _position; }
        }
    }
}
