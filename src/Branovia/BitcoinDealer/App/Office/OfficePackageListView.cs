/*
 * Shows one timed package row. Setup stores the package, the sprite source and the open handler,
 * then UpdateView draws the farm's icon, name, mining rate and count. While the package's start
 * time plus its duration lies in the future, the row shows a countdown and a video button. Once
 * that moment has passed, it shows only the open button. The timer's end event and the ad reward
 * both redraw the row, and the open button hands the row and its package back to the handler given
 * to Setup.
 */
using Branovia.BitcoinDealer.App.Farming;
using Branovia.BitcoinDealer.App.Inventory;
using Branovia.BitcoinDealer.App.Shop;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Office
{
    public class OfficePackageListView : MonoBehaviour
    {
        [SerializeField] private Image _farmIcon;
        [SerializeField] private LocalizedText _titleText;
        [SerializeField] private LocalizedText _descriptionText;
        [SerializeField] private LocalizedText _countText;
        [SerializeField] private CountdownTimer _timer;
        [SerializeField] private Button _videoButton;
        [SerializeField] private Button _openButton;

        private OfficePackage _package;
        private FarmSpritesContainer _spritesContainer;
        private OpenClickHandler _onOpenClicked;

        public delegate void OpenClickHandler(OfficePackageListView view, OfficePackage package);

        // Engine methods

        private void Awake()
        {
            // Subscribed in Awake, so the row redraws as soon as the countdown finishes and
            // switches from the timer to the open button.
            _timer.OnCountdownEnd += OnCountdownEnd;
        }

        private void Start()
        {
            _openButton.onClick.AddListener(OnOpenClicked);
            // Without a video button, only the open button is wired.
            if (_videoButton == null)
            {
                return;
            }

            // Clicking first asks for confirmation, and only a confirmed choice plays the ad; the
            // reward callback runs after the video.
            _videoButton.onClick.AddListener(() =>
            {
                UnityEngine.Object
                    .FindObjectOfType<BitcoinDialogContainer>()
                    .ShowTwoButtonsDialog("OfficeOrderListDiaog_watch_video_title", "OfficeOrderListDiaog_watch_video_description",
                        () =>
                        {
                            StaticContainer.AdsHelper.PlayVideo(() =>
                            {
                                // Moves the start time back by half of the remaining time, which
                                // halves what is left. Example: with a duration of 10 h and a
                                // start 4 h ago, 6 h remain; the start moves 3 h earlier, so now
                                // minus start is 7 h and 3 h remain.
                                _package.SetStartTime(_package.GetStartTime() - (_package.GetDuration() - (DateTime.UtcNow.Ticks - _package.GetStartTime())) / 2);
                                // Saved at once so the shortened wait survives a restart, then
                                // redrawn so the timer restarts from the new start.
                                OfficeUtils.SavePackage(_package);
                                UpdateView();
                            });
                        });
            });
        }

        // Inner methods

        public void Setup(FarmSpritesContainer spritesContainer, OfficePackage package, OpenClickHandler onOpenClicked)
        {
            _spritesContainer = spritesContainer;
            _package = package;
            _onOpenClicked = onOpenClicked;
            UpdateView();
        }

        private void UpdateView()
        {
            var curTime = DateTime.UtcNow.Ticks;
            var farmItem = FarmTypeItem.Items[_package.FarmType];
            _farmIcon.sprite = _spritesContainer.GetFarmSprite(farmItem.Type, FarmViewSide.Bot);
            _titleText.SetText(farmItem.NameKey);
            // Two localized keys are joined with a space; the second is formatted with the farm's
            // approximate hourly mining.
            _descriptionText.SetMultiText(" ", new Branovia.BitcoinDealer.Library.Collections.Tuple<string, object[]>("Farm_description", new object[0]),
                                          new Branovia.BitcoinDealer.Library.Collections.Tuple<string, object[]>("Farm_description_extraction_money",
                                                                      new object[] { InventoryUtils.GetApproximateMinePerHour(farmItem) }));
            _countText.SetExactText(_package.Count.ToString());
            // Compares UTC ticks, the same unit the start time and duration use.
            if (_package.StartTime + _package.GetDuration() > curTime)
            {
                _timer.gameObject.SetActive(true);
                _timer.StartCountdown(_package.StartTime, _package.GetDuration());
                _openButton.gameObject.SetActive(false);
                if (_videoButton != null)
                {
                    _videoButton.gameObject.SetActive(true);
                }
            }
            else
            {
                _timer.gameObject.SetActive(false);
                _timer.StopCountdown();
                _openButton.gameObject.SetActive(true);
                if (_videoButton != null)
                {
                    _videoButton.gameObject.SetActive(false);
                }
            }
        }

        // Listeners

        private void OnOpenClicked()
        {
            // Passes this row and its package to the handler stored by Setup.
            _onOpenClicked.Invoke(this, _package);
        }

        private void OnCountdownEnd()
        {
            UpdateView();
        }
    }
}
