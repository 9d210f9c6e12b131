/*
 * Keeps a map button's state and mirrors each state change into the "State" integer of the
 * Animator on the same object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Map
{
    public class StateMapButtonAnim : MonoBehaviour
    {
        public enum State
        {
            Init = 0,
            NotSelected = 1,
            /// <summary>
            /// These numbers go straight to the animator as integers, so its transitions must test
            /// these same values.
            /// </summary>
            Selected = 3
        }

        [SerializeField] private Location _location;
        
        private Animator _anim;
        private State _state = State.Init;
        private int _stateHash = Animator.StringToHash("State");

        private void Awake()
        {
            // The setter needs this cached Animator, so states cannot be set before Awake runs.
            _anim = GetComponent<Animator>();
        }

        public State CurrentState
        {
            get => _state;
            set
            {
                _state = value;
                _anim.SetInteger(_stateHash, (int) _state);
            }
        }

        public Location Location => _location;
    }
}
