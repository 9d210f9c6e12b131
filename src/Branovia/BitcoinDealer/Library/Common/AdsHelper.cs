/*
 * Shows the ad service's rewarded video and banner; the reward callback runs only when the
 * service reports the video watched.
 */
using System;
using Ads;
using UnityEngine;

namespace Branovia.BitcoinDealer.Library.Common
{
    public class AdsHelper : MonoBehaviour
    {
        public void PlayVideo(Action onRewarded)
        {
            AdService.ShowRewardedVideo(watched =>
            {
                if (watched)
                    onRewarded();
            });
        }

        public void SetBannerVisible(bool visible)
        {
            AdService.SetBannerVisible(visible);
        }
    }
}
