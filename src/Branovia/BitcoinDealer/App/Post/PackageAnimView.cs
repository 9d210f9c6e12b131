/*
 * Relays two box-opening moments of an animated Image to whatever ICallback is set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Post
{
    [RequireComponent(typeof(Image), typeof(Animation))]
    public class PackageAnimView : MonoBehaviour
    {
        public interface ICallback
        {
            void OnOpenBoxSpriteApplied();

            void OnOpenBoxAnimCompleted();
        }

        public ICallback Callback { get; set; }

        private void OnBoxOpenSpriteApplied()
        {
            // Callback must be set before these run, or the call throws NullReferenceException.
            Callback.OnOpenBoxSpriteApplied();
        }

        private void OnBoxOpenAnimCompleted()
        {
            Callback.OnOpenBoxAnimCompleted();
        }
    }
}
