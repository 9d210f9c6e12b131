/*
 * Shows one currency's current real rate in the attached LocalizedText and shows an up or down
 * arrow by comparing it with the previous rate from GameOptions. The view refreshes once in Start
 * and again on each "MessengerKeys_currency_rates_changed" broadcast. It subscribes in OnEnable
 * and unsubscribes in OnDisable, so a hidden view gets no updates and leaves no dangling listener.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.Library;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Bookmaker
{
    [RequireComponent(typeof(LocalizedText))]
    public class BookmakerCurrentRateView : MonoBehaviour
    {
        [SerializeField] private Currency _currency;
        [SerializeField] private Image _upImage;
        [SerializeField] private Image _downImage;
        
        private LocalizedText _text;

        private void Awake()
        {
            _text = GetComponent<LocalizedText>();
        }

        private void OnEnable()
        {
            Messenger.AddListener("MessengerKeys_currency_rates_changed", UpdateRate);
        }

        private void Start()
        {
            UpdateRate();
        }

        private void OnDisable()
        {
            Messenger.RemoveListener("MessengerKeys_currency_rates_changed", UpdateRate);
        }

        private void UpdateRate()
        {
            var value = BitcoinStaticContainer.GameOptions.GetCurrentRealRate(_currency);
            var prevValue = BitcoinStaticContainer.GameOptions.GetPrevRealRate(_currency);
            
            _text.SetText("BookmakerScene_current_rate_format", value);
            // When the two rates are equal, both arrows stay hidden.
            _upImage.gameObject.SetActive(value > prevValue);
            _downImage.gameObject.SetActive(value < prevValue);
        }
    }
}
