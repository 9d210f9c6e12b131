/*
 * Scrolls a row of road pieces left as an endless strip while active, at the game speed times a
 * per-instance multiplier. One shift value places piece i at shift + i × width. Each time the
 * shift reaches minus one width, the first piece moves to the end of the list and the shift wraps.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.MiniGames.Dinosaur {
    public class DinosaurBack: MonoBehaviour {
        [SerializeField] private GameObject[] _roadObjects;
        [SerializeField] private float _speedMultiplier;
    
        private List<GameObject> _movingObjects;
        private float _speed;
        private float _roadObjectWidth;
        private float _shift;

        private bool _active;
    
        private float _initRoadObjectyY;
        private float _initRoadObjectyZ;
    
        private void Awake() {
            _speed = FindObjectOfType<DinosaurGameController>().GameSpeed;
            // Every piece is treated as being as wide as the first one's sprite.
            _roadObjectWidth = _roadObjects[0].GetComponent<Image>().sprite.bounds.size.x;
            _initRoadObjectyY = _roadObjects[0].transform.localPosition.y;
            _initRoadObjectyZ = _roadObjects[0].transform.localPosition.z;
            ResetRoad();
        }
    
        private void FixedUpdate() {
            if (!_active) return;
        
            var distance = _speed * _speedMultiplier * Time.deltaTime;
            _shift -= distance;
            if (_shift <= -_roadObjectWidth) {
                // C# remainder keeps the sign, so width 2 and shift -2.1 become -0.1, carrying the
                // extra distance over.
                _shift %= _roadObjectWidth;
                var firstObject = _movingObjects[0];
                _movingObjects.RemoveAt(0);
                _movingObjects.Add(firstObject);
            }

            UpdateRoadObjectsPositions();
        }

        private void UpdateRoadObjectsPositions() {
            for (var i = 0; i < _movingObjects.Count; i++) {
                var roadObject = _movingObjects[i];
                roadObject.transform.localPosition = new Vector3(_shift + i * _roadObjectWidth, _initRoadObjectyY, _initRoadObjectyZ);
            }
        }

        public void ResetRoad() {
            _shift = 0;
            _movingObjects = new List<GameObject>(_roadObjects);
            UpdateRoadObjectsPositions();
        }

        public void SetActive(bool active) {
            _active = active;
        }
    }
}
