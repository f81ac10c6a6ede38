/*
 * Drives Google Mobile Ads banners, interstitials and reward videos behind the BaseAdManager
 * overrides. Awake publishes the instance. Start hooks the shared RewardBasedVideoAd's events and
 * then loads one reward video and one interstitial, while banners load only when RequestBanner is
 * called. Closing either full-screen ad starts a new load, and a granted reward calls
 * GiveVideoReward. GlobalVariables.BannerActive follows banner show, hide and load, and a loaded
 * banner asks the active scene's UI manager to make room for it.
 */
using System;
using GoogleMobileAds.Api;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;

public class AdmobManager : BaseAdManager
{
    BannerView bannerView;
    public RewardBasedVideoAd rewardVideoAd;
    public InterstitialAd interstitialAd;

    private static AdmobManager instance;
    public static AdmobManager Instance { get { return instance; } }

    public AdmobManager()
    {

    }

    void Awake()
    {
        // Each Awake overwrites the static instance, so when there are several, Instance refers to
        // the last one woken.
        instance = this;
    }

    void Start()
    {
        Debug.Log("admob manager start");
        // InitRewardedVideo must run first, because rewardVideoAd stays null until it is set
        // there. RequestRewardVideo, ShowRewardVideo and IsRewardVideoLoaded all use that field.
        this.InitRewardedVideo();
        RequestRewardVideo();
        RequestInterstitial();

    }

    public override void RequestBanner()
    {
        Debug.Log("request admob banner");
        // The banner uses the smart size and is anchored at the bottom of the screen. The handlers
        // are attached before LoadAd, so the load result reaches them.
        this.bannerView = new BannerView(AdsConfig.AdmobBannerID, AdSize.SmartBanner, AdPosition.Bottom);

        // Called when an ad request has successfully loaded.
        this.bannerView.OnAdLoaded += this.HandleBannerLoaded;
        // Called when an ad request failed to load.
        this.bannerView.OnAdFailedToLoad += this.HandleBannerFailedToLoad;
        // Called when the user returned from the app after an ad click.
        this.bannerView.OnAdClosed += this.HandleBannerClosed;
        this.bannerView.OnAdLeavingApplication += this.HandleBannerLeftApplication;

        // Load the banner with the request.
        this.bannerView.LoadAd(this.CreateAdRequest());
    }

    private AdRequest CreateAdRequest()
    {
        return new AdRequest.Builder().Build();
    }

    public override void ShowBanner()
    {
        if (bannerView != null) {
            bannerView.Show();
            // BannerActive changes only when a banner object exists. Before RequestBanner,
            // ShowBanner does nothing.
            GlobalVariables.BannerActive = true;
        }
    }

    public override void HideBanner()
    {
        if (bannerView != null)
        {
            bannerView.Hide();
            GlobalVariables.BannerActive = false;
        }
    }

    public override void DestroyBanner()
    {
        // Unlike Hide, this clears BannerActive even when no banner was ever requested.
        GlobalVariables.BannerActive = false;
        if (bannerView != null) {
            bannerView.Destroy();
        }
    }

    public void HandleBannerLoaded(object sender, EventArgs args)
    {
		Debug.Log("admob banner loaded current scene"+UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        GlobalVariables.BannerActive = true;

        // The active scene's name decides which UI manager adjusts: MainScene uses
        // MainSceneUIManager, GameScene uses GameSceneUIManager, and any other scene, such as
        // Init, adjusts nothing.
        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene")
            MainSceneUIManager.Instance.AdjustUIForBannerAd();
        else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
            GameSceneUIManager.Instance.AdjustUIForBannerAd();
    }

    public void HandleBannerFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("admob failed to load " + args.Message);
    }

    public void HandleBannerClosed(object sender, EventArgs args)
    {
    }

    public void HandleBannerLeftApplication(object sender, EventArgs args)
    {
        // A banner click that leaves the app clears ResumeFromDesktop.
        GlobalVariables.ResumeFromDesktop = false;
        Debug.Log("admob banner leaving applicatioin");
    }

    public override void RequestInterstitial()
    {
        Debug.Log("request admob interstitial");
        if (this.interstitialAd != null)
        {
            // The previous interstitial is destroyed before a new one replaces it. The handlers
            // below are attached only to the new ad.
            this.interstitialAd.Destroy();
        }
        this.interstitialAd = new InterstitialAd(AdsConfig.AdmobInterstitialID);

        // Called when the ad is closed.
        this.interstitialAd.OnAdClosed += this.HandleInterstitialClosed;
        // Called when the ad failed to load.
        this.interstitialAd.OnAdFailedToLoad += this.HandleInterstitialLoadFail;

        // Called when the ad is loaded.
        this.interstitialAd.OnAdLoaded += this.HandleInterstitialLoaded;

        // Load the interstitial with the request.
        this.interstitialAd.LoadAd(this.CreateAdRequest());
    }

    public override void ShowInterstitial()
    {
        Debug.Log("Show Admob Interstitial");
        if (this.interstitialAd != null)
        {
            this.interstitialAd.Show();
        }
    }

    public void HandleInterstitialLoadFail(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("Admob Interstitial load fail "+args.Message);
    }

    public void HandleInterstitialClosed(object sender, EventArgs args)
    {
        // Every close starts the next load, so a later ShowInterstitial has a fresh ad to show.
        RequestInterstitial();
    }

    public void HandleInterstitialLoaded(object sender, EventArgs args)
    {
        Debug.Log("Admob Interstitial loaded ");
    }

    private void InitRewardedVideo()
    {
        Debug.Log("Init admob Rewarded Video");
        rewardVideoAd = RewardBasedVideoAd.Instance;

        // Called when an ad request has successfully loaded.
        this.rewardVideoAd.OnAdLoaded += this.HandleRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        this.rewardVideoAd.OnAdFailedToLoad += this.HandleRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        this.rewardVideoAd.OnAdOpening += this.HandleRewardBasedVideoOpened;
        // Called when the ad starts to play.
        this.rewardVideoAd.OnAdStarted += this.HandleRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        this.rewardVideoAd.OnAdRewarded += this.HandleRewardBasedVideoRewarded;
        // Called when the ad is closed.
        this.rewardVideoAd.OnAdClosed += this.HandleRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        this.rewardVideoAd.OnAdLeavingApplication += this.HandleRewardBasedVideoLeftApplication;


    }

    public override void RequestRewardVideo()
    {
        Debug.Log("request admob reward video");
        rewardVideoAd.LoadAd(this.CreateAdRequest(), AdsConfig.AdmobRewardVideoID);
    }

    public override void ShowRewardVideo()
    {
        Debug.Log("show admob Rewarded Video");
        // When no video is loaded, nothing is shown and no new load is started.
        if (rewardVideoAd.IsLoaded())
        {
            rewardVideoAd.Show();
        }
        else
        {
            print("Reward based video ad is not ready yet");

        }
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
        Debug.Log("admob reward video loaded");
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        Debug.Log("admob reward video fail to load " + args.Message);
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Every close reloads the video, whether or not a reward was granted.
        RequestRewardVideo();
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        Debug.Log("give admob video reward");
        GiveVideoReward();
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }

    public override bool IsInterstitialLoaded()
    {
        // This reads interstitialAd directly, so it requires RequestInterstitial to have run
        // first, which Start does.
        return this.interstitialAd.IsLoaded();
    }

    public override bool IsRewardVideoLoaded()
    {
        return this.rewardVideoAd.IsLoaded();
    }

    public override bool IsBannerLoaded()
    {
        // Banners are always reported as loaded, whatever the state of bannerView.
        return true;
    }
}
