/*
 * Holds inspector-assigned small and big sprites for each currency, looked up by enum value.
 */
using UnityEngine;

namespace Branovia.BitcoinDealer.App.Currencies
{
    public class CurrencySpritesContainer : MonoBehaviour
    {
        [SerializeField, Tooltip("Order by Currency enum")]
        private Sprite[] _smallCurrencySprites;
        [SerializeField, Tooltip("Order by Currency enum")]
        private Sprite[] _bigCurrencySprites;

        public Sprite GetSmallCurrencySprite(Currency currency) {
            // Uses the enum's integer value as the index, so both arrays must follow the Currency
            // declaration order, None included.
            return _smallCurrencySprites[(int)currency];
        }

        public Sprite GetBigCurrencySprite(Currency currency) {
            return _bigCurrencySprites[(int)currency];
        }
    }
}
