// Stand-in for the Google Mobile Ads Unity plugin (GoogleMobileAds.Api, the older API with RewardBasedVideoAd).
// A plain stand-in written from the callers in src (AdmobManager), not recalled from the plugin's source:
// ads load at once (LoadAd raises OnAdLoaded before it returns), a loaded banner shows itself until it is
// hidden, and Show prints what was shown and raises the opening / rewarded / closed events in that order.
// Nothing ever fails to load.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize SmartBanner = new AdSize();
    }

    public enum AdPosition
    {
        Bottom
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
    }

    public class BannerView
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
        }

        public void LoadAd(AdRequest request)
        {
            Show();
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            Debug.Log("Admob: banner shown");
        }

        public void Hide()
        {
            Debug.Log("Admob: banner hidden");
        }

        public void Destroy()
        {
            Debug.Log("Admob: banner destroyed");
        }
    }

    // The interstitial and the reward video alike: LoadAd loads the ad, a Show uses it up.
    public abstract class LoadedAd
    {
        protected bool loaded;

        public bool IsLoaded()
        {
            return loaded;
        }

        // Prints "Admob: <kind> shown" and uses the ad up, or "Admob: <kind> not loaded". True when shown.
        protected bool TryShow(string kind)
        {
            if (!loaded)
            {
                Debug.Log("Admob: " + kind + " not loaded");
                return false;
            }
            loaded = false;
            Debug.Log("Admob: " + kind + " shown");
            return true;
        }
    }

    public class InterstitialAd : LoadedAd
    {
        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;

        public InterstitialAd(string adUnitId)
        {
        }

        public void LoadAd(AdRequest request)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (TryShow("interstitial"))
            {
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Destroy()
        {
            loaded = false;
        }
    }

    public class RewardBasedVideoAd : LoadedAd
    {
        private static readonly RewardBasedVideoAd instance = new RewardBasedVideoAd();
        public static RewardBasedVideoAd Instance { get { return instance; } }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdOpening;
        public event EventHandler<EventArgs> OnAdStarted;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<EventArgs> OnAdLeavingApplication;

        private RewardBasedVideoAd()
        {
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            loaded = true;
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            if (TryShow("reward video"))
            {
                OnAdOpening?.Invoke(this, EventArgs.Empty);
                OnAdStarted?.Invoke(this, EventArgs.Empty);
                OnAdRewarded?.Invoke(this, new Reward());
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
