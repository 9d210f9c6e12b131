/*
 * Handles clicks on map locations. The first click on a location selects its button and deselects
 * the others. A click on the already selected location asks the scene's BitcoinCommonScene to
 * change to that location.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Map {
    public class MapScene : MonoBehaviour {
        [SerializeField] private IReadOnlyList<StateMapButtonAnim> _stateMapButtonAnims;

        private void Awake() {
            _stateMapButtonAnims = FindObjectsOfType<StateMapButtonAnim>().ToList();
        }

        public void OnLocationClicked(Location location) {
            foreach (StateMapButtonAnim stateMapButtonAnim in _stateMapButtonAnims) {
                if (stateMapButtonAnim.Location == location) {
                    if (stateMapButtonAnim.CurrentState == StateMapButtonAnim.State.Selected) {
                        FindObjectOfType<BitcoinCommonScene>().ChangeLocation(location);
                        // Breaking here skips the remaining buttons, whose states stay as they
                        // were.
                        break;
                    }
                    stateMapButtonAnim.CurrentState = StateMapButtonAnim.State.Selected;
                } else {
                    stateMapButtonAnim.CurrentState = StateMapButtonAnim.State.NotSelected;
                }
            }
        }

        public IReadOnlyList<StateMapButtonAnim> StateMapButtonAnims => _stateMapButtonAnims;
    }
}
