/*
 * A short localised message shown over the scene for a few seconds; it then destroys itself.
 */
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Dialogs
{
    public class Toast : MonoBehaviour
    {
        [SerializeField]
        private LocalizedText _text;
        [SerializeField]
        private float _duration = 2f;

        public void Show(RectTransform parentTransform, string textKey, object[] args)
        {
            transform.SetParent(parentTransform, false);
            _text.SetText(textKey, args);
            Invoke("Hide", _duration);
        }

        private void Hide()
        {
            Destroy(gameObject);
        }
    }
}
