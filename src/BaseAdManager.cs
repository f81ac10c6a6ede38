/*
 * What every ad network's manager offers ElbeLorAdManager. A watched reward video is paid through
 * RewardVideoCoinDlg.
 */
using UnityEngine;

public abstract class BaseAdManager : MonoBehaviour
{
    public abstract void RequestBanner();
    public abstract void RequestInterstitial();
    public abstract void RequestRewardVideo();
    public abstract void ShowBanner();
    public abstract void HideBanner();
    public abstract void DestroyBanner();
    public abstract void ShowInterstitial();
    public abstract void ShowRewardVideo();
    public abstract bool IsInterstitialLoaded();
    public abstract bool IsRewardVideoLoaded();
    public abstract bool IsBannerLoaded();

    protected void GiveVideoReward()
    {
        DialogManager.Instance.ShowDialog("RewardVideoCoinDlg");
    }
}
