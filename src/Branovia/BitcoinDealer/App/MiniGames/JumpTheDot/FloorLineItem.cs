/*
 * One colored floor segment whose sprite and width follow its DotColor; FloorLine moves it and
 * reads its Color and Width.
 */
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.MiniGames.JumpTheDot
{
    [RequireComponent(typeof(Image))]
    public class FloorLineItem : GameMovingObjectZ
    {
        [SerializeField]
        private DotColor _color;
        [Tooltip("Order by DotColor enum.")]
        [SerializeField]
        private Sprite[] _sprites;

        private float _width;

        private void Awake()
        {
            // Set in Awake, so it is in place before FloorLine.ShuffleLine calls Move with local
            // positions.
            Local = true;
        }

        private void Start()
        {
            SetColor(_color);
        }

        public void SetColor(DotColor dotColor)
        {
            _color = dotColor;
            Sprite sprite = _sprites[(int)_color];
            GetComponent<Image>().sprite = sprite;

            // Width comes from the sprite's bounds, so it stays 0 until Start has called SetColor;
            // the sprite array must follow the DotColor order.
            _width = sprite.bounds.size.x;
        }

        public DotColor Color
        {
            get { return _color; }
        }

        public float Width
        {
            get { return _width; }
        }
    }
}
