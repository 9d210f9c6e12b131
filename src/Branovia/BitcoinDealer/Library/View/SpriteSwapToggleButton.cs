/*
 * A toggle drawn by swapping its Image between a checked and an unchecked sprite. A click on its
 * Button flips the state and raises OnCheckChanged; setting IsChecked only redraws.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.View
{
    [RequireComponent(typeof(Button), typeof(Image))]
    public class SpriteSwapToggleButton : MonoBehaviour
    {
        public delegate void CheckChangedHandler(bool isChecked);

        [SerializeField]
        private Sprite _checkedSprite;
        [SerializeField]
        private Sprite _uncheckedSprite;

        private bool _isChecked;

        public event CheckChangedHandler OnCheckChanged;

        private void Awake()
        {
            GetComponent<Button>().onClick.AddListener(() =>
            {
                IsChecked = !IsChecked;

                if (OnCheckChanged != null)
                {
                    OnCheckChanged(IsChecked);
                }
            });
        }

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                GetComponent<Image>().sprite = value ? _checkedSprite : _uncheckedSprite;
            }
        }
    }
}
