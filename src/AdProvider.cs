// The ad networks; the names are those of the weight tables ElbeLorAdManager reads.
public enum AdProvider
{
    Admob,
    AppLovin,
    UnityAds,
    ChartBoost,
    Facebook
}
