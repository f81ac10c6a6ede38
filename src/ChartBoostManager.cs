/*
 * Adapts the Chartboost SDK to the BaseAdManager contract for interstitials and rewarded videos.
 * Awake publishes the component as a static instance, and Start subscribes handlers to the SDK's
 * static events, which the SDK then calls as ads cache, display and complete. Showing uses the
 * Default location, and the availability checks ask the SDK's cache rather than keeping a local
 * flag. A completed rewarded video is the only event that changes game state, through the
 * inherited GiveVideoReward. Banners are not served: the banner methods are empty, only log, or
 * report not loaded.
 */
using UnityEngine;
using ChartboostSDK;

public class ChartBoostManager : BaseAdManager
{
	/// <summary>
	/// Set in Awake, so Instance is null for any caller that runs before this component has awoken,
	/// and a second component would replace the first.
	/// </summary>
	private static ChartBoostManager instance;

	public static ChartBoostManager Instance
	{
		get { return instance; }
	}

    void Awake()
	{
		// Assigned in Awake, which Unity runs before any Start in the same scene load, so
		// components that read Instance later find it set.
		instance = this;
	}

	void Start()
	{
        Debug.Log("Chartboost ads start");
        SetupDelegates();
    }

    /// <summary>
    /// Runs once from Start; every handler is added with +=, so each extra call would make every
    /// event run its handler one more time.
    /// </summary>
    private void SetupDelegates()
    {
        Chartboost.didInitialize += didInitialize;
        Chartboost.didFailToLoadInterstitial += didFailToLoadInterstitial;
        Chartboost.didDismissInterstitial += didDismissInterstitial;
        Chartboost.didCloseInterstitial += didCloseInterstitial;
        Chartboost.didClickInterstitial += didClickInterstitial;
        Chartboost.didCacheInterstitial += didCacheInterstitial;
        Chartboost.shouldDisplayInterstitial += shouldDisplayInterstitial;
        Chartboost.didDisplayInterstitial += didDisplayInterstitial;
        Chartboost.didFailToRecordClick += didFailToRecordClick;
        Chartboost.didFailToLoadRewardedVideo += didFailToLoadRewardedVideo;
        Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
        Chartboost.didCloseRewardedVideo += didCloseRewardedVideo;
        Chartboost.didClickRewardedVideo += didClickRewardedVideo;
        Chartboost.didCacheRewardedVideo += didCacheRewardedVideo;
        Chartboost.shouldDisplayRewardedVideo += shouldDisplayRewardedVideo;
        Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
        Chartboost.didDisplayRewardedVideo += didDisplayRewardedVideo;
        Chartboost.didPauseClickForConfirmation += didPauseClickForConfirmation;
        Chartboost.willDisplayVideo += willDisplayVideo;
    }

   public void didInitialize(bool status)
    {
    }

     public void didFailToLoadInterstitial(CBLocation location, CBImpressionError error)
    {
    }

     public void didDismissInterstitial(CBLocation location)
     {

     }

     public void didCloseInterstitial(CBLocation location)
     {
     
    }

     public void didClickInterstitial(CBLocation location)
     {
     }

    public void didCacheInterstitial(CBLocation location)
    {
        Debug.Log("didCacheInterstitial: " + location);
    }

     public void didDisplayInterstitial(CBLocation location)
     {

     }

     public void didFailToRecordClick(CBLocation location, CBClickError error)
     {

     }

     public void didFailToLoadRewardedVideo(CBLocation location, CBImpressionError error)
     {

     }

     public void didDismissRewardedVideo(CBLocation location)
     {
      
    }

     public void didCloseRewardedVideo(CBLocation location)
     {
     
    }

     public void didClickRewardedVideo(CBLocation location)
     {

    }

    public void didCacheRewardedVideo(CBLocation location)
    {
        Debug.Log("didCacheRewardedVideo: " + location);
    }

    /// <summary>
    /// The reward argument from the SDK is not used; the payout comes from the inherited
    /// GiveVideoReward.
    /// </summary>
    public void didCompleteRewardedVideo(CBLocation location, int reward)
     {
        Debug.Log("Chartboost didCompleteRewardedVideo: " + location);
        GiveVideoReward();
    }

     public void didDisplayRewardedVideo(CBLocation location)
     {
    }

     public void didPauseClickForConfirmation()
     {

     }

     void willDisplayVideo(CBLocation location)
     {
     }

    #region implementions

    public override void RequestBanner()
    {
    }

    public override void RequestInterstitial()
    {
    }

    public override void RequestRewardVideo()
    {
    }

    public override void ShowBanner()
    {
        Debug.Log("error, chartboost do not support banner");
    }

    public override void HideBanner()
    {
    }

    public override void DestroyBanner()
    {
    }

    public override void ShowInterstitial()
    {
        Chartboost.showInterstitial(CBLocation.Default); 
    }

    public override void ShowRewardVideo()
    {
        Chartboost.showRewardedVideo(CBLocation.Default);
    }


    /// <summary>
    /// The SDK asks this before it shows an interstitial; the answer checks the Default location
    /// whatever location is passed in, which matches ShowInterstitial always using Default.
    /// </summary>
    public bool shouldDisplayInterstitial(CBLocation location)
    {
        return Chartboost.hasInterstitial(CBLocation.Default);
    }

    public bool shouldDisplayRewardedVideo(CBLocation location)
    {
        return Chartboost.hasRewardedVideo(CBLocation.Default);
    }

    #region getter

    /// <summary>
    /// True only when the SDK reports a cached interstitial at Default; ElbeLorAdManager calls this
    /// to decide whether to skip this network.
    /// </summary>
    public override bool IsInterstitialLoaded()
    {
        if (Chartboost.hasInterstitial(CBLocation.Default))
        {
            return true;
        }
        return false;
    }

    public override bool IsRewardVideoLoaded()
    {
        if (Chartboost.hasRewardedVideo(CBLocation.Default))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Always false, so the banner picker never returns this manager.
    /// </summary>
    public override bool IsBannerLoaded()
    {
        return false;
    }

    #endregion

    #endregion
}
