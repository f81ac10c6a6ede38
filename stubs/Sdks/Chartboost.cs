// Stand-in for the Chartboost Unity SDK (namespace ChartboostSDK). A plain stand-in written from the callers
// in src (ChartBoostManager), not recalled from the SDK's source: ads are always cached, and a show raises
// the static events in order (didCache*, shouldDisplay*, didDisplay*, didComplete* for a rewarded video,
// didDismiss*, didClose*) and prints what was shown. Nothing ever fails or gets clicked.
using System;
using UnityEngine;

namespace ChartboostSDK
{
    public class CBLocation
    {
        public static readonly CBLocation Default = new CBLocation("Default");

        private readonly string name;

        private CBLocation(string name)
        {
            this.name = name;
        }

        public override string ToString()
        {
            return name;
        }
    }

    // Error kinds: the stand-in reports no errors, so no values are needed.
    public enum CBImpressionError
    {
    }

    public enum CBClickError
    {
    }

    public static class Chartboost
    {
        public static event Action<bool> didInitialize;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial;
        public static event Action<CBLocation> didDismissInterstitial;
        public static event Action<CBLocation> didCloseInterstitial;
        public static event Action<CBLocation> didClickInterstitial;
        public static event Action<CBLocation> didCacheInterstitial;
        public static event Func<CBLocation, bool> shouldDisplayInterstitial;
        public static event Action<CBLocation> didDisplayInterstitial;
        public static event Action<CBLocation, CBClickError> didFailToRecordClick;
        public static event Action<CBLocation, CBImpressionError> didFailToLoadRewardedVideo;
        public static event Action<CBLocation> didDismissRewardedVideo;
        public static event Action<CBLocation> didCloseRewardedVideo;
        public static event Action<CBLocation> didClickRewardedVideo;
        public static event Action<CBLocation> didCacheRewardedVideo;
        public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
        public static event Action<CBLocation, int> didCompleteRewardedVideo;
        public static event Action<CBLocation> didDisplayRewardedVideo;
        public static event Action didPauseClickForConfirmation;
        public static event Action<CBLocation> willDisplayVideo;

        // The reward a completed video reports (the callers ignore the amount).
        private const int VideoReward = 1;

        public static bool hasInterstitial(CBLocation location)
        {
            return true;
        }

        public static bool hasRewardedVideo(CBLocation location)
        {
            return true;
        }

        public static void showInterstitial(CBLocation location)
        {
            didCacheInterstitial?.Invoke(location);
            if (shouldDisplayInterstitial != null && !shouldDisplayInterstitial(location))
            {
                return;
            }
            Debug.Log("Chartboost: interstitial shown at " + location);
            didDisplayInterstitial?.Invoke(location);
            didDismissInterstitial?.Invoke(location);
            didCloseInterstitial?.Invoke(location);
        }

        public static void showRewardedVideo(CBLocation location)
        {
            didCacheRewardedVideo?.Invoke(location);
            if (shouldDisplayRewardedVideo != null && !shouldDisplayRewardedVideo(location))
            {
                return;
            }
            Debug.Log("Chartboost: rewarded video shown at " + location);
            willDisplayVideo?.Invoke(location);
            didDisplayRewardedVideo?.Invoke(location);
            didCompleteRewardedVideo?.Invoke(location, VideoReward);
            didDismissRewardedVideo?.Invoke(location);
            didCloseRewardedVideo?.Invoke(location);
        }
    }
}
