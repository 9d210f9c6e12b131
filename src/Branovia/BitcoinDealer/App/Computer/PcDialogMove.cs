/*
 * Lets the player drag a dialog by its content parent while keeping it inside a bounding
 * rectangle. PcDialogMoveRestricition is an empty marker whose RectTransform rect supplies the
 * bounds, found once in Start. OnBeginDrag snapshots the dialog rect, and each OnDrag moves it by
 * the scaled pointer delta, clamps it and writes its center back.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Branovia.BitcoinDealer.App.View;

namespace Branovia.BitcoinDealer.App.Computer
{
    [RequireComponent(typeof(RectTransform))]
    public class PcDialogMoveRestricition : MonoBehaviour
    {
    }

    public class PcDialogMove : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private RectTransform _dialogContentParent = null;
        private Rect _restricitionRect = Rect.zero;
        private float _eventScale;
        private Rect _lastDialogRect = Rect.zero;

        private void Start()
        {
            var constraint = FindObjectOfType<PcDialogMoveRestricition>();
            if (constraint != null)
            {
                _restricitionRect = constraint.GetComponent<RectTransform>().rect;
            }
            else
            {
                _restricitionRect = new Rect(7.7f, 6.4f, 15.4f, 12.8f); // fake values
            }

            // Converts pointer movement in screen pixels to local units: with a ScreenHalfHeight
            // of 5 and a 1000-pixel-high screen, each pixel moves the dialog 0.01.
            _eventScale = 2.0f * ViewUtils.ScreenHalfHeight / Screen.height;
        }

        #region IBeginDragHandler, IDragHandler, IEndDragHandler

        public void OnBeginDrag(PointerEventData eventData)
        {
            _lastDialogRect = _dialogContentParent.rect;
            // The rect's position is set to the local position minus half the size, so the min
            // corner is tracked and OnDrag adds the half size back to get the center.
            _lastDialogRect.position = _dialogContentParent.localPosition - new Vector3(_lastDialogRect.width / 2, _lastDialogRect.height / 2);
        }

        public void OnDrag(PointerEventData eventData)
        {
            _lastDialogRect.position += eventData.delta * _eventScale;

            Vector2 targetPos = _lastDialogRect.position;
            // Each axis is clamped on one side only; a dialog wider or taller than the bounds
            // snaps to the max edge.
            if (_lastDialogRect.xMax > _restricitionRect.xMax)
            {
                targetPos.x = _restricitionRect.xMax - _lastDialogRect.width;
            }
            else if (_lastDialogRect.xMin < _restricitionRect.xMin)
            {
                targetPos.x = _restricitionRect.xMin;
            }

            if (_lastDialogRect.yMax > _restricitionRect.yMax)
            {
                targetPos.y = _restricitionRect.yMax - _lastDialogRect.height;
            }
            else if (_lastDialogRect.yMin < _restricitionRect.yMin)
            {
                targetPos.y = _restricitionRect.yMin;
            }

            // The clamped position is stored, so pushing past an edge builds up no extra offset
            // that would have to be undone before the dialog moves back.
            _lastDialogRect.position = targetPos;

            _dialogContentParent.localPosition = targetPos + _lastDialogRect.size / 2;
        }

        public void OnEndDrag(PointerEventData eventData)
        {
        }

        #endregion
    }
}
