/*
 * Drives AppLovin ads through the BaseAdManager overrides: Start initializes the SDK and preloads
 * one interstitial and one rewarded ad, and onAppLovinEventReceived turns the SDK's event strings
 * into reloads, log lines and the video reward.
 */
using UnityEngine;
public class AppLoveinManager : BaseAdManager
{
    private static AppLoveinManager instance;
    public static AppLoveinManager Instance { get { return instance; } }
    void Awake()
    {
        // Each Awake overwrites the static reference, so Instance is whichever instance woke last.
        instance = this;

    }
    void Start()
    {
        Debug.Log("AppLovein start");
        AppLovin.SetSdkKey(AdsConfig.AppLovinAdsID);
        AppLovin.InitializeSdk();
        // The listener is given the GameObject name "AppLovin", the object the SDK's event strings
        // are sent to for handling in onAppLovinEventReceived.
        AppLovin.SetUnityAdListener("AppLovin");

        RequestInterstitial();
        RequestRewardVideo();

    }
    public override void RequestBanner()
    {

    }


    public override void RequestInterstitial()
    {
        AppLovin.PreloadInterstitial();
    }
    public override void RequestRewardVideo()
    {
        AppLovin.LoadRewardedInterstitial();
    }
    public override void ShowBanner()
    {
        AppLovin.ShowAd(-10000f, -50000f);
    }
    public override void HideBanner()
    {
    }
    public override void DestroyBanner()
    {

    }

    public override void ShowInterstitial()
    {
        AppLovin.ShowInterstitial();
    }


    public override void ShowRewardVideo()
    {
        AppLovin.ShowRewardedInterstitial();
    }



    void onAppLovinEventReceived(string ev)
    {
        // Two separate chains run on every event, interstitial here and rewarded below, so one
        // string can trigger a branch in each; matching is by substring except LOADINTERFAILED,
        // which must match exactly.
        if (ev.Contains("DISPLAYEDINTER"))
        {
        }
        else if (ev.Contains("HIDDENINTER"))
        {
            // An ad was shown, need to preload another
            AppLovin.PreloadInterstitial(null);
        }
        else if (ev.Contains("LOADEDINTER"))
        {
            Debug.Log("applovin interstitial loaded");
        }
        else if (string.Equals(ev, "LOADINTERFAILED"))
        {
            Debug.Log("applovin interstitial load fail");
            Debug.Log("applovin interstitial load failed");
        }

        if (ev.Contains("REWARDAPPROVEDINFO"))
        {
            GiveVideoReward();
        }
        else if (ev.Contains("LOADEDREWARDED"))
        {
            Debug.Log("applovin reward video loaded");
        }
        else if (ev.Contains("LOADREWARDEDFAILED"))
        {

            Debug.Log("applovin reward video load failed");

        }
        else if (ev.Contains("HIDDENREWARDED"))
        {
            // Closing a rewarded ad starts loading the next one, then opens the RewardVideoCoinDlg
            // dialog.
            AppLovin.LoadRewardedInterstitial();
            DialogManager.Instance.ShowDialog("RewardVideoCoinDlg");
        }
    }

    public override bool IsInterstitialLoaded()
    {
        return AppLovin.HasPreloadedInterstitial();
    }

    public override bool IsRewardVideoLoaded()
    {
        return AppLovin.IsIncentInterstitialReady();
    }

    public override bool IsBannerLoaded()
    {
        // A banner is reported as loaded regardless of SDK state.
        return true;
    }
}
