/*
 * Shows what a package contained. Setup fills a farm row and a currency row from a PackageContent,
 * and the OK button hides the dialog. Each row is switched on only when its part of the content is
 * present, and the description text is always built from the farm type's name key.
 */
using Branovia.BitcoinDealer.App.Currencies;
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Post
{
    public class PackageContentDialog : Dialog
    {
        [SerializeField]
        private GameObject _farmParent;
        [SerializeField]
        private Image _farmImage;
        [SerializeField]
        private GameObject _currencyParent;
        [SerializeField]
        private Image _currencyImage;
        [SerializeField]
        private LocalizedText _currencyCountText;
        [SerializeField]
        private LocalizedText _descriptionText;
        [SerializeField]
        private Button _okButton;

        private PackageContent _content;

        protected override void Start()
        {
            base.Start();

            // Registered in Start rather than Setup, so the listener is added once per dialog
            // however often Setup runs.
            _okButton.onClick.AddListener(Hide);
        }

        public void Setup(PackageContent content)
        {
            _content = content;

            if (_content.Farm != null)
            {
                _farmParent.gameObject.SetActive(true);
                // Uses the bottom-side farm sprite, the same view side that PackagesListDialog
                // uses for its flying card.
                _farmImage.sprite = FindObjectOfType<FarmSpritesContainer>().GetFarmSprite(content.Farm.FarmType, FarmViewSide.Bot);
            }
            else
            {
                _farmParent.gameObject.SetActive(false);
            }
            // A count of zero or less hides the currency row, and Currency is not read in that
            // case.
            if (content.CurrencyCount > 0)
            {
                _currencyParent.SetActive(true);
                _currencyImage.sprite = FindObjectOfType<CurrencySpritesContainer>().GetBigCurrencySprite(content.Currency);
                _currencyCountText.SetText("money_format", content.CurrencyCount);
            }
            else
            {
                _currencyParent.SetActive(false);
            }

            // Joins the farm type's localized name and the low-duration description with a
            // newline.
            _descriptionText.SetMultiText("\n", FarmTypeItem.Items[content.Farm.FarmType].NameKey, "Farm_description_low_duration_text");
        }
    }
}
