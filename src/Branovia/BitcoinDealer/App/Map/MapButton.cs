/*
 * Map marker that forwards pointer clicks, with its serialized Location, to the MapScene it finds
 * once in Start.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Branovia.BitcoinDealer.App.Map {
    public class MapButton: MonoBehaviour, IPointerClickHandler {
        [SerializeField] private Location _location;

        private MapScene _mapScene;

        private void Start() {
            _mapScene = FindObjectOfType<MapScene>();
        }

        public void OnPointerClick(PointerEventData eventData) {
            _mapScene.OnLocationClicked(_location);
        }

        public Location Location => _location;
    }
}
