/*
 * Sets the Image's alpha hit-test threshold on Start, so clicks on pixels with alpha below 0.4 by
 * default are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.Library.View
{
    [RequireComponent(typeof(Image))]
    public class OpaqueClickButton : MonoBehaviour
    {
        [SerializeField] 
        private float _alphaThreshold = 0.4f;

        void Start()
        {
            GetComponent<Image>().alphaHitTestMinimumThreshold = _alphaThreshold;
        }
    }
}
