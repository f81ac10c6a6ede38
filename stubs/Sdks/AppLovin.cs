// Stand-in for the AppLovin Unity plugin (the legacy global static class AppLovin). A plain stand-in written
// from the callers in src (AppLoveinManager), not recalled from the plugin's source. Ads load at once; every
// event string goes, as the plugin does, by SendMessage("onAppLovinEventReceived", evt) to the object named
// in SetUnityAdListener: LOADEDINTER and LOADEDREWARDED when loaded, DISPLAYEDINTER + HIDDENINTER when an
// interstitial is shown, REWARDAPPROVEDINFO + HIDDENREWARDED when a rewarded video is shown.
using UnityEngine;

public static class AppLovin
{
    private static string listenerName;
    private static bool interstitialLoaded;
    private static bool rewardedLoaded;

    public static void SetSdkKey(string sdkKey)
    {
    }

    public static void InitializeSdk()
    {
    }

    public static void SetUnityAdListener(string gameObjectName)
    {
        listenerName = gameObjectName;
    }

    public static void PreloadInterstitial(string zoneId = null)
    {
        interstitialLoaded = true;
        Send("LOADEDINTER");
    }

    public static void LoadRewardedInterstitial()
    {
        rewardedLoaded = true;
        Send("LOADEDREWARDED");
    }

    public static bool HasPreloadedInterstitial()
    {
        return interstitialLoaded;
    }

    public static bool IsIncentInterstitialReady()
    {
        return rewardedLoaded;
    }

    public static void ShowAd(float x, float y)
    {
        Debug.Log("AppLovin: banner shown");
    }

    public static void ShowInterstitial()
    {
        if (!interstitialLoaded)
        {
            Debug.Log("AppLovin: interstitial not loaded");
            return;
        }
        interstitialLoaded = false;
        Debug.Log("AppLovin: interstitial shown");
        Send("DISPLAYEDINTER");
        Send("HIDDENINTER");
    }

    public static void ShowRewardedInterstitial()
    {
        if (!rewardedLoaded)
        {
            Debug.Log("AppLovin: rewarded video not loaded");
            return;
        }
        rewardedLoaded = false;
        Debug.Log("AppLovin: rewarded video shown");
        Send("REWARDAPPROVEDINFO");
        Send("HIDDENREWARDED");
    }

    private static void Send(string evt)
    {
        GameObject listener = listenerName == null ? null : GameObject.Find(listenerName);
        if (listener == null)
        {
            Debug.LogWarning("AppLovin: no listener object for " + evt);
            return;
        }
        listener.SendMessage("onAppLovinEventReceived", evt);
    }
}
