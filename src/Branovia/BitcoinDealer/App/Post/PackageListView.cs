/*
 * Renders one package row and switches it between a delivering state and a delivered state, based
 * on start time plus duration. Setup stores the package and the list's callback, then UpdateView
 * picks the state; the countdown timer's end event runs UpdateView again, so the row turns to
 * delivered by itself. An open click goes to the callback, which may start the box animation;
 * PackageAnimView then reports the sprite swap and the animation end back here, and each is passed
 * on to the callback with this view and its package. Watching a video halves the delivery time
 * that remains.
 */
using System;
using Branovia.BitcoinDealer.Library.Common;
using Branovia.BitcoinDealer.Library.Dialogs;
using Branovia.BitcoinDealer.Library.View;
using UnityEngine;
using UnityEngine.UI;

namespace Branovia.BitcoinDealer.App.Post
{
    public class PackageListView : MonoBehaviour, PackageAnimView.ICallback
    {
        [SerializeField]
        private PackageAnimView _packageView;
        [SerializeField]
        private LocalizedText _packageStateText;
        [SerializeField]
        private LocalizedText _openText;
        [SerializeField]
        private CountdownTimer _timer;
        [SerializeField]
        private Button _buttonOpen;
        [SerializeField]
        private Button _videoButton;

        [SerializeField]
        private Sprite _closedBox;
        [SerializeField]
        private Sprite _openedBox;
        
        /// <summary>
        /// White at quarter opacity, used to dim the box while it is still on its way.
        /// </summary>
        private readonly Color _transparentColor = new Color(1, 1, 1, 0.25f);
        
        private ICallback _callback;
        private Package _package;

        private void Awake()
        {
            // Makes PackageAnimView report OnOpenBoxSpriteApplied and OnOpenBoxAnimCompleted to
            // this view.
            _packageView.Callback = this;
            
            _timer.OnCountdownEnd += OnCountdownEnd;
        }

        private void Start()
        {
            _buttonOpen.onClick.AddListener(OnOpenClicked);
            _videoButton.onClick.AddListener(() =>
            {
                FindObjectOfType<BitcoinDialogContainer>().ShowTwoButtonsDialog("PackagesListDialog_watch_video_title", "PackagesListDialog_watch_video_message", () =>
                {
                    StaticContainer.AdsHelper.PlayVideo(() =>
                    {
                        // Moves the start time back by half of the remaining time, which halves
                        // what is left. Example: duration 3 h with 1 h elapsed leaves 2 h; the
                        // start moves back 1 h, so 1 h remains. The change is saved before the row
                        // is refreshed.
                        _package.SetStartTime(_package.GetStartTime()
                                              - (_package.GetDuration() - (DateTime.UtcNow.Ticks - _package.GetStartTime())) / 2);
                        PostUtils.SavePackage(_package);
                        UpdateView();
                    });
                });
            });
        }

        public void Setup(Package package, ICallback callback)
        {
            _package = package;
            _callback = callback;

            UpdateView();
        }

        private void UpdateView()
        {
            long nowTime = DateTime.UtcNow.Ticks;
            _packageView.GetComponent<Image>().sprite = _closedBox;
            _packageView.GetComponent<Image>().SetNativeSize();
            // Resets sprite, size and animation first, so a row that is set up again keeps no
            // opened-box sprite and no running animation.
            _packageView.GetComponent<Animation>().Stop();

            // Still delivering while start time plus unchecked duration lies in the future; from
            // that moment on the package counts as delivered.
            if (_package.StartTime + _package.GetUncheckedDuration() > nowTime)
            {
                _packageView.GetComponent<Image>().color = _transparentColor;
                _packageStateText.SetText("PackagesListDialog_delivering");
                _openText.SetText("PackagesListDialog_open");
                _timer.gameObject.SetActive(true);
                _timer.StartCountdown(_package.StartTime, _package.GetUncheckedDuration());
                _buttonOpen.gameObject.SetActive(false);
                _videoButton.gameObject.SetActive(true);
            }
            else
            {
                _packageView.GetComponent<Image>().color = Color.white;
                _packageStateText.SetText("PackagesListDialog_delivered");
                _openText.SetText("PackagesListDialog_open_question");
                _timer.gameObject.SetActive(false);
                _timer.StopCountdown();
                _buttonOpen.gameObject.SetActive(true);
                _videoButton.gameObject.SetActive(false);
            }
        }

        public void ShowAnimation()
        {
            _packageView.GetComponent<Animation>().Play();
            // Hides the open button so the animation cannot be started again while it plays.
            _buttonOpen.gameObject.SetActive(false);
        }

        private void OnOpenClicked()
        {
            _callback.OnOpenClicked(this, _package);
        }

        public void OnOpenBoxSpriteApplied()
        {
            // Swaps to the opened-box sprite and resizes it to the sprite's native size before the
            // callback runs.
            _packageView.GetComponent<Image>().sprite = _openedBox;
            _packageView.GetComponent<Image>().SetNativeSize();
            _callback.OnOpenBoxSpriteApplied(this, _package);
        }

        public void OnOpenBoxAnimCompleted()
        {
            _callback.OnOpenBoxAnimCompleted(this, _package);

            _packageView.GetComponent<Animation>().Stop();
        }

        private void OnCountdownEnd()
        {
            UpdateView();
        }

        /// <summary>
        /// PackagesListDialog implements this; each method receives the row view and the package it
        /// shows.
        /// </summary>
        public interface ICallback
        {
            void OnOpenClicked(PackageListView view, Package package);

            void OnOpenBoxSpriteApplied(PackageListView view, Package package);

            void OnOpenBoxAnimCompleted(PackageListView view, Package package);
        }
    }
}
