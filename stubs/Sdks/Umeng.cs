// Stand-in for the Umeng analytics Unity SDK (namespace Umeng: Analytics and the game analytics GA). A plain
// stand-in written from the callers in src (GameLogic, UserData, Functions, ElbeLorAdManager, SdkManager), not recalled
// from the SDK's source: each call prints itself with its arguments.
using UnityEngine;

namespace Umeng
{
    public static class Analytics
    {
        public static void Event(string eventId)
        {
            Debug.Log("Umeng: Analytics.Event(" + eventId + ")");
        }
    }

    public static class GA
    {
        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            Debug.Log("Umeng: GA.StartWithAppKeyAndChannelId(" + appKey + ", " + channelId + ")");
        }

        public static void StartLevel(string level)
        {
            Debug.Log("Umeng: GA.StartLevel(" + level + ")");
        }

        public static void FinishLevel(string level)
        {
            Debug.Log("Umeng: GA.FinishLevel(" + level + ")");
        }

        public static void SetUserLevel(int level)
        {
            Debug.Log("Umeng: GA.SetUserLevel(" + level + ")");
        }
    }
}
