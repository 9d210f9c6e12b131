/*
 * Holds a row of colored floor items that the player slides sideways, and reports which color lies
 * under a given world x. Awake measures the first item to derive the row width, which bounds
 * MoveBy. ShuffleLine reorders the items and animates them into evenly spaced slots, so list order
 * again matches left to right.
 */
using System.Collections.Generic;
using System.Linq;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.MiniGames.JumpTheDot {
    public class FloorLine : MonoBehaviour {
        private Vector3 _initPosition;
        private float _width;

        private List<FloorLineItem> _floorLineItems;
        private Vector3 _itemInitPosition;

        private float _itemWidth;

        private bool _active;

        private void Awake () {
            // Needs at least one child item, since First throws on an empty list.
            _floorLineItems = GetComponentsInChildren<FloorLineItem> ().ToList ();
            _itemInitPosition = _floorLineItems.First ().transform.localPosition;
            _itemWidth = _floorLineItems.First ().GetComponent<RectTransform> ().sizeDelta.x;

            _initPosition = transform.localPosition;
            _width = (_itemWidth * _floorLineItems.Count);
        }

        public void ResetLine () {
            transform.localPosition = _initPosition;
        }

        public void SetActive (bool active) {
            _active = active;
        }

        public void MoveBy (float xShift) {
            if (!_active) {
                return;
            }

            // Movement is clamped to 0.6 of the row width on either side of the start, so four
            // 100-wide items allow ±240.
            float newX = Mathf.Clamp (transform.localPosition.x + xShift, _initPosition.x - (_width * 0.6f), _initPosition.x + (_width * 0.6f));
            transform.localPosition = new Vector3 (newX, _initPosition.y, _initPosition.z);
        }

        public DotColor GetDotColor (float x, float dotRadius) {
            for (int i = 0; i < _floorLineItems.Count; i++) {
                FloorLineItem lineItem = _floorLineItems [i];

                float centerX = lineItem.transform.position.x;
                // The outermost items reach 0.6 of the dot radius further out, 0.18 for a 0.3
                // radius, so a dot hanging off an end still lands; indexes 0 and last are the ends
                // once a shuffle has settled.
                float minX = centerX - (lineItem.Width / 2) - (i == 0 ? dotRadius * 0.6f : 0);
                float maxX = centerX + (lineItem.Width / 2) + (i == (_floorLineItems.Count -1) ? dotRadius * 0.6f : 0);

                if (minX <= x && maxX >= x) {
                    return lineItem.Color;
                }
            }

            return DotColor.None;
        }

        public void ShuffleLine () {
            // Random.Range with ints gives keys 0 to 99, and OrderBy keeps ties in their current
            // order.
            _floorLineItems = _floorLineItems.OrderBy (item => Random.Range (0, 100)).ToList ();

            for (int i = 0; i < _floorLineItems.Count (); i++) {
                _floorLineItems [i].Move (_floorLineItems [i].transform.localPosition, new Vector3 (_itemInitPosition.x + (_itemWidth * i), _itemInitPosition.y, _itemInitPosition.z), () => {});
            }
        }
    }
}
