/*
 * One clickable currency icon that reports its currency to a handler and can toggle a highlight
 * overlay.
 */
using Branovia.BitcoinDealer.App.Currencies;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Stats
{
    public class StatsCurrencyView : MonoBehaviour
    {
        [SerializeField] private Button _iconImageButton;
        [SerializeField] private Image _highlightImage;
        private CurrencyClickHandler _onClick;

        private Currency _currency;

        public delegate void CurrencyClickHandler(StatsCurrencyView view, Currency currency);

        private void Start()
        {
            // The lambda reads _onClick and _currency at click time, so later Setup calls change
            // what a click reports without adding another listener.
            _iconImageButton.onClick.AddListener(() => { _onClick(this, _currency); });
        }

        public void Setup(CurrencySpritesContainer spritesContainer, Currency currency, CurrencyClickHandler onClick)
        {
            _currency = currency;
            _onClick = onClick;
            // The sprite goes on the button's own Image component.
            _iconImageButton.GetComponent<Image>().sprite = spritesContainer.GetBigCurrencySprite(currency);
        }

        public void SetHighlighted(bool highlighted)
        {
            _highlightImage.gameObject.SetActive(highlighted);
        }
    }
}
