// Stand-in for the Unity Ads SDK (namespace UnityEngine.Advertisements). A plain stand-in written from the
// callers in src (UnityAdsManager), not recalled from the SDK's source: once initialised every placement is
// ready, and Show prints what was shown and reports it finished to the result callback.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        private static bool initialized;

        public static void Initialize(string gameId)
        {
            initialized = true;
        }

        public static bool IsReady(string placementId)
        {
            return initialized;
        }

        public static void Show(string placementId, ShowOptions options = null)
        {
            Debug.Log("UnityAds: " + placementId + " shown");
            if (options != null && options.resultCallback != null)
            {
                options.resultCallback(ShowResult.Finished);
            }
        }
    }
}
