// Stand-in for Facebook's Audience Network Unity SDK (namespace AudienceNetwork). A plain stand-in written
// from the callers in src (FacebookAdManager), not recalled from the SDK's source. The callbacks are public
// delegate fields (the callers assign them with =). Ads load at once (LoadAd calls *DidLoad before it
// returns); Show prints what was shown, logs the impression and, for an interstitial, closes it.
using System;
using UnityEngine;

namespace AudienceNetwork
{
    public enum AdSize
    {
        BANNER_HEIGHT_50
    }

    public class AdView
    {
        public Action AdViewDidLoad;
        public Action<string> AdViewDidFailWithError;
        public Action AdViewWillLogImpression;
        public Action AdViewDidClick;

        private bool disposed;

        public AdView(string placementId, AdSize size)
        {
        }

        // False for null and for a disposed view (`if (adView)`).
        public static implicit operator bool(AdView adView)
        {
            return adView is not null && !adView.disposed;
        }

        // The stand-in draws nothing, so the object is only accepted.
        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            AdViewDidLoad?.Invoke();
        }

        public void Show(double y)
        {
            Debug.Log("AudienceNetwork: banner shown at y " + y);
            AdViewWillLogImpression?.Invoke();
        }

        public void Dispose()
        {
            disposed = true;
        }
    }

    public class InterstitialAd
    {
        public Action InterstitialAdDidLoad;
        public Action<string> InterstitialAdDidFailWithError;
        public Action InterstitialAdWillLogImpression;
        public Action InterstitialAdDidClick;
        public Action InterstitialAdDidClose;

        private bool loaded;

        public InterstitialAd(string placementId)
        {
        }

        public void Register(GameObject gameObject)
        {
        }

        public void LoadAd()
        {
            loaded = true;
            InterstitialAdDidLoad?.Invoke();
        }

        public void Show()
        {
            if (!loaded)
            {
                Debug.Log("AudienceNetwork: interstitial not loaded");
                return;
            }
            loaded = false;
            Debug.Log("AudienceNetwork: interstitial shown");
            InterstitialAdWillLogImpression?.Invoke();
            InterstitialAdDidClose?.Invoke();
        }

        public void Dispose()
        {
            loaded = false;
        }
    }
}

namespace AudienceNetwork.Utility
{
    public static class AdUtility
    {
        // The screen height, where the callers place a banner (height() - 50 is the bottom).
        public static double height()
        {
            return Screen.height;
        }
    }
}
