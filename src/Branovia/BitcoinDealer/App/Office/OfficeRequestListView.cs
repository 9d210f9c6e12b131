/*
 * Draws one buyer request row and forwards its complete and cancel clicks. Setup stores the
 * request and both handlers, then fills the icon, name, count and price; Start wires the buttons
 * once.
 */
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.View;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Office
{
    public class OfficeRequestListView : MonoBehaviour
    {
        public delegate void CompleteClickedHandler(OfficeRequestListView view, OfficeRequest request);

        public delegate void CancelClickedHandler(OfficeRequestListView view, OfficeRequest request);

        [SerializeField] private Image _farmIcon;
        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private LocalizedText _countText;
        [SerializeField] private LocalizedText _priceText;
        [SerializeField] private Button _completeButton;
        [SerializeField] private Button _cancelButton;

        private OfficeRequest _request;
        private CompleteClickedHandler _onCompleteClicked;
        private CancelClickedHandler _onCancelClicked;

        // Engine methods

        private void Start()
        {
            // The lambdas read the fields at click time, so a later Setup on the same row makes
            // the buttons act on the new request.
            _completeButton.onClick.AddListener(() => _onCompleteClicked.Invoke(this, _request));
            _cancelButton.onClick.AddListener(() => _onCancelClicked.Invoke(this, _request));
        }

        // Inner methods

        public void Setup(FarmSpritesContainer spritesContainer, OfficeRequest request, CompleteClickedHandler onCompleteClicked,
                          CancelClickedHandler onCancelClicked)
        {
            _request = request;
            _onCompleteClicked = onCompleteClicked;
            _onCancelClicked = onCancelClicked;

            // Looks up the farm item by the raw FarmType; the row shows the raw Count and Price
            // without the hash check the getters run.
            var farmItem = FarmTypeItem.Items[request.FarmType];
            // The bottom-side farm sprite serves as the icon.
            _farmIcon.sprite = spritesContainer.GetFarmSprite(farmItem.Type, FarmViewSide.Bot);
            _titleText.SetText(farmItem.NameKey);
            _countText.SetExactText(request.Count.ToString());
            // The price is formatted through the localized money_format key.
            _priceText.SetText("money_format", request.Price);
        }
    }
}
