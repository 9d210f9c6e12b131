/*
 * Picks the Image's sprite for the current locale from a serialized list, on Start and whenever
 * UpdateSprite is called again.
 */
using Branovia.BitcoinDealer.Library.Common;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.View
{
    [RequireComponent(typeof(Image))]
    public class LocalizedImage : MonoBehaviour
    {
        [SerializeField]
        private LocalizedImageData[] _imageDatas;

        private void Start()
        {
            UpdateSprite();
        }

        public void UpdateSprite()
        {
            Image image = GetComponent<Image>();

            string localeKey = StaticContainer.LocaleHelper.GetCurrentLocaleKey();

            bool found = false;

            foreach (LocalizedImageData data in _imageDatas)
            {
                // The first entry whose key matches exactly, compared ordinally and
                // case-sensitively, wins, and later duplicates are ignored.
                if (data.LocaleString.Equals(localeKey))
                {
                    image.sprite = data.Sprite;
                    // The Image is resized to the sprite's pixel size, so each locale's art keeps
                    // its own dimensions.
                    image.SetNativeSize();
                    found = true;
                    break;
                }
            }

            // With no match the sprite is cleared, but the size left by the last match stays.
            if (!found)
            {
                image.sprite = null;
            }
        }
    }

    [System.Serializable]
    public class LocalizedImageData
    {
        [SerializeField]
        private string _localeString;
        [SerializeField]
        private Sprite _sprite;

        public string LocaleString
        {
            get { return _localeString; }
        }

        public Sprite Sprite
        {
            get { return _sprite; }
        }
    }
}
