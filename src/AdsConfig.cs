// The ad networks' unit and placement ids.
public static class AdsConfig
{
    /// <summary>
    /// These are public, writable statics. AdmobManager reads the three Admob ids when it builds
    /// its banner and interstitial and when it loads a reward video.
    /// </summary>
    public static string AdmobBannerID = "admob-banner";
    public static string AdmobInterstitialID = "admob-interstitial";
    public static string AdmobRewardVideoID = "admob-reward-video";
    public static string AppLovinAdsID = "applovin-sdk-key";
    public static string FacebookBannerID = "facebook-banner";
    public static string FacebookInterstitialID = "facebook-interstitial";
    public static string UnityAdsGameID = "unity-ads-game";
    public static string UnityAdsInterstitialID = "video";
    public static string UnityAdsRewardVideoID = "rewardedVideo";
}
