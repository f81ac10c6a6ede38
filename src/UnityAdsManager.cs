using UnityEngine;

// SKELETON (issue 9 fills it): the Unity Ads provider.
public class UnityAdsManager : BaseAdManager
{
    private static UnityAdsManager instance;

    public static UnityAdsManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    public override void RequestBanner() { }
    public override void RequestInterstitial() { }
    public override void RequestRewardVideo() { }
    public override void ShowBanner() { }
    public override void HideBanner() { }
    public override void DestroyBanner() { }
    public override void ShowInterstitial() { }
    public override void ShowRewardVideo() { }
    public override bool IsInterstitialLoaded() { return false; }
    public override bool IsRewardVideoLoaded() { return false; }
    public override bool IsBannerLoaded() { return false; }
}
