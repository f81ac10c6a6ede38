/*
 * The Unity Ads provider: interstitials and reward videos from two placements; Unity Ads caches its
 * videos itself, and has no banner here.
 */
using UnityEngine;
using UnityEngine.Advertisements;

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

    void Start()
    {
        Debug.Log("unity ads start");
        Advertisement.Initialize(AdsConfig.UnityAdsGameID);
    }

    /// <summary>
    /// There is no request step: the Is*Loaded checks ask Advertisement.IsReady about the placement
    /// instead.
    /// </summary>
    public override void RequestBanner()
    {
    }

    public override void RequestInterstitial()
    {
    }

    public override void RequestRewardVideo()
    {
    }

    /// <summary>
    /// Only logs; no banner is shown.
    /// </summary>
    public override void ShowBanner()
    {
        Debug.Log("error, unity ads do not support banner");
    }

    /// <summary>
    /// Empty, since no banner is ever shown here.
    /// </summary>
    public override void HideBanner()
    {
    }

    public override void DestroyBanner()
    {
    }

    /// <summary>
    /// No result callback is passed here, so an interstitial's outcome is not handled.
    /// </summary>
    public override void ShowInterstitial()
    {
        Advertisement.Show(AdsConfig.UnityAdsInterstitialID);
    }

    public override void ShowRewardVideo()
    {
        ShowOptions options = new ShowOptions();
        // The result arrives in HandleRewardVideoResult when the video ends.
        options.resultCallback = HandleRewardVideoResult;
        Advertisement.Show(AdsConfig.UnityAdsRewardVideoID, options);
    }

    private void HandleRewardVideoResult(ShowResult result)
    {
        Debug.Log("unity ads reward video " + result);
        // Only a Finished video gives the reward; a skipped or failed one gives nothing.
        if (result == ShowResult.Finished)
        {
            GiveVideoReward();
        }
    }

    public override bool IsInterstitialLoaded()
    {
        return Advertisement.IsReady(AdsConfig.UnityAdsInterstitialID);
    }

    public override bool IsRewardVideoLoaded()
    {
        return Advertisement.IsReady(AdsConfig.UnityAdsRewardVideoID);
    }

    /// <summary>
    /// Always false, so no banner ever counts as loaded.
    /// </summary>
    public override bool IsBannerLoaded()
    {
        return false;
    }
}
