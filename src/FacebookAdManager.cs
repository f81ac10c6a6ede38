/*
 * Wraps Facebook Audience Network banners and interstitials behind BaseAdManager. Start requests
 * the first interstitial and each close requests the next, so one interstitial is kept loading; a
 * local flag records that it has loaded and is cleared once it is shown. RequestBanner builds a
 * banner view whose load callback places it at the bottom of the screen and, while the shared
 * BannerActive flag is false, sets it and tells the active scene's UI to make room. Rewarded video
 * is not supported, and OnDestroy disposes both ads.
 */
using UnityEngine;

using AudienceNetwork;

public class FacebookAdManager : BaseAdManager
{
    private static FacebookAdManager instance;
    private AdView adView;
    private InterstitialAd interstitialAd;
    /// <summary>
    /// Set only by the load callback and cleared in ShowInterstitial; IsInterstitialLoaded reports
    /// it to ElbeLorAdManager.
    /// </summary>
    private bool isInterstitialLoaded;


    public static FacebookAdManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        Debug.Log("Facebook Audience Network start");

        RequestInterstitial();
    }

      public override void RequestBanner()
    {
        // The 50 in BANNER_HEIGHT_50 matches the offset used when positioning the view in the load
        // callback.
        adView = new AdView(AdsConfig.FacebookBannerID, AdSize.BANNER_HEIGHT_50);

        // Register the ad view for logging and to automatically draw ad
        adView.Register(this.gameObject);

        // Add delegates
        adView.AdViewDidLoad = delegate ()
        {
            Debug.Log("FAN banner loaded.");

            // Because the shared flag is checked and then set, the view is placed and the UI
            // adjusted only for a banner that loads while the flag is false, and nothing shown
            // here clears it.
            if (!GlobalVariables.BannerActive)
            {
                GlobalVariables.BannerActive = true;
                // Places the 50-high banner so its bottom edge meets the screen's bottom: with a
                // height of 640 the view starts at 590.
                adView.Show(AudienceNetwork.Utility.AdUtility.height() - 50);
                if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "MainScene")
                {
                    ElbeLor.Pelnoro.Core.UI.MainSceneUIManager.Instance.AdjustUIForBannerAd();
                }
                else if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GameScene")
                {
                    ElbeLor.Pelnoro.Core.UI.GameSceneUIManager.Instance.AdjustUIForBannerAd();
                }
            }
        };
        adView.AdViewDidFailWithError = delegate (string error)
        {
            Debug.Log("FAN banner failed to load with error: " + error);
        };
        adView.AdViewWillLogImpression = delegate ()
        {
            Debug.Log("FAN banner logged impression.");
        };
        adView.AdViewDidClick = delegate ()
        {
            Debug.Log("FAN banner clicked.");
        };

        adView.LoadAd();
    }


    public override void RequestInterstitial()
    {
        // The old ad is disposed before being replaced, because this method also runs from that
        // same ad's close callback.
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }
        interstitialAd = new InterstitialAd(AdsConfig.FacebookInterstitialID);
        interstitialAd.Register(this.gameObject);

        // Set delegates to get notified on changes or when the user interacts with the ad.
        interstitialAd.InterstitialAdDidLoad = delegate ()
        {
            Debug.Log("FAN Interstitial ad loaded.");
            isInterstitialLoaded = true;
        };
        // On failure the flag stays false and no retry is made here, so no interstitial is
        // available until RequestInterstitial runs again.
        interstitialAd.InterstitialAdDidFailWithError = delegate (string error)
        {
            Debug.Log("FAN Interstitial ad failed to load with error: " + error);
        };
        interstitialAd.InterstitialAdWillLogImpression = delegate ()
        {
            Debug.Log("FAN Interstitial ad logged impression.");
        };
        interstitialAd.InterstitialAdDidClick = delegate ()
        {
            Debug.Log("FAN Interstitial ad clicked.");
        };

        interstitialAd.InterstitialAdDidClose = delegate ()
        {
            Debug.Log("FAN Interstitial ad closed.");
            // Reloads right after close, so an interstitial is loading again for the next
            // ShowInterstitial.
            RequestInterstitial();
        };

        // Initiate the request to load the ad.
        interstitialAd.LoadAd();
    }




    #region implementations

    public override void RequestRewardVideo()
    {
    }

    public override void ShowBanner()
    {
        Debug.Log("show facebook banner");
    }

    public override void HideBanner()
    {
    }

    /// <summary>
    /// Requires a prior RequestBanner; before it adView is null and this throws
    /// NullReferenceException.
    /// </summary>
    public override void DestroyBanner()
    {
        adView.Dispose();
    }

    public override void ShowInterstitial()
    {
        if (isInterstitialLoaded) {

            interstitialAd.Show();
            // Cleared right after showing, so a second call before the reload finishes logs
            // instead of showing the same ad again.
            isInterstitialLoaded = false;

        }
        else {
            Debug.Log("FAN Ad not loaded. Click load to request an ad.");
        }
    }

    public override void ShowRewardVideo()
    {

    }

      #region getter

    public override bool IsInterstitialLoaded()
    {
       return isInterstitialLoaded;
    }

    public override bool IsRewardVideoLoaded()
    {
       return false;
    }

    public override bool IsBannerLoaded()
    {
       // Always true, so the banner picker accepts Facebook whenever it draws it, whether or not a
       // view has loaded.
       return true;
    }

    #endregion

    #endregion

    void OnDestroy() {
        // Dispose of banner ad when the scene is destroyed
        if (adView)
        {
            adView.Dispose();
        }
        Debug.Log("FAN AdViewTest was destroyed!");

        // Dispose of interstitial ad when the scene is destroyed
        if (interstitialAd != null)
        {
            interstitialAd.Dispose();
        }
    }

   
}
