/*
 * Sits on the object every scene holds. The first copy is kept across scenes and publishes the
 * services on its object as statics; a later copy reports Redundant and removes its object before
 * its other components wake.
 */
using UnityEngine;
using Branovia.BitcoinDealer.Library.Data;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class StaticContainer : MonoBehaviour
    {
        private static StaticContainer _instance;

        public static DataHelper DataHelper { get; private set; }

        public static SoundPlayer SoundPlayer { get; private set; }

        public static MusicPlayer MusicPlayer { get; private set; }

        public static LocaleHelper LocaleHelper { get; private set; }

        public static AdsHelper AdsHelper { get; private set; }

        public static PremPurchaseHelper PremPurchaseHelper { get; private set; }

        public static SavingHelper SavingHelper { get; protected set; }

        public static SceneData SceneData { get; private set; }

        public bool Redundant { get; private set; }

        protected virtual void Awake()
        {
            if (_instance != null)
            {
                Redundant = true;
                gameObject.SetActive(false);
                Destroy(gameObject);
                return;
            }

            _instance = this;
            DontDestroyOnLoad(gameObject);

            DataHelper = GetComponent<DataHelper>();
            SoundPlayer = GetComponent<SoundPlayer>();
            MusicPlayer = GetComponent<MusicPlayer>();
            LocaleHelper = new LocaleHelper();
            AdsHelper = GetComponent<AdsHelper>();
            PremPurchaseHelper = GetComponent<PremPurchaseHelper>();
            SceneData = new SceneData();
        }
    }
}
