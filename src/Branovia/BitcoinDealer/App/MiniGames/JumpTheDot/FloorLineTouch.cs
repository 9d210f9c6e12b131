/*
 * Turns drag input into floor movement, following only the pointer that touched first until that
 * pointer lifts.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branovia.BitcoinDealer.App.MiniGames.JumpTheDot
{
    public class FloorLineTouch : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        [SerializeField]
        private FloorLine _floorLine;

        [SerializeField]
        private float _eventScale = 0.01f;

        private bool _active;
        private int _pointerId;
        private bool _touched;

        public void SetActive(bool active)
        {
            _active = active;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!_active)
            {
                return;
            }

            // A second finger is ignored while one is already tracked.
            if (!_touched)
            {
                _pointerId = eventData.pointerId;
                _touched = true;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (!_active)
            {
                return;
            }

            if (_touched && _pointerId == eventData.pointerId)
            {
                _floorLine.MoveBy(eventData.delta.x * _eventScale);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Lifts are dropped while inactive too, so a touch held across StopGame stays tracked
            // until ResetLineTouch clears it.
            if (!_active)
            {
                return;
            }

            if (_touched && _pointerId == eventData.pointerId)
            {
                _touched = false;
            }
        }

        public void ResetLineTouch()
        {
            _pointerId = -1;
            _touched = false;
        }
    }
}
