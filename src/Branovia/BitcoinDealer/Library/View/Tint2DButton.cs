/*
 * A button made of a scene sprite: its color is the normal color, darkened by the pressed tint
 * while the pointer is down, and a click raises OnClick.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branovia.BitcoinDealer.Library.View
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class Tint2DButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
    {
        public delegate void ClickHandler();

        [SerializeField]
        private Color _pressedTint = new Color(0.8f, 0.8f, 0.8f);

        private Color _normalColor = Color.white;

        public event ClickHandler OnClick;

        public Color NormalColor
        {
            set
            {
                _normalColor = value;
                GetComponent<SpriteRenderer>().color = value;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            GetComponent<SpriteRenderer>().color = new Color(_normalColor.r * _pressedTint.r, _normalColor.g * _pressedTint.g,
                _normalColor.b * _pressedTint.b, _normalColor.a);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            GetComponent<SpriteRenderer>().color = _normalColor;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (OnClick != null)
            {
                OnClick();
            }
        }
    }
}
