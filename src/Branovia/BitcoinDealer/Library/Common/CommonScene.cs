/*
 * Base of every scene's controller: the back key is handed to OnBackKey, and Quit leaves the game.
 */
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class CommonScene : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
                OnBackKey();
        }

        public virtual void OnBackKey()
        {
        }

        protected void Quit()
        {
            Application.Quit();
        }
    }
}
