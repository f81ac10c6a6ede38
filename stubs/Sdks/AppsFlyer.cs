// Stand-in for the AppsFlyer Unity plugin (the legacy global static class AppsFlyer). A plain stand-in written
// from the callers in src (AppsflyerManager), not recalled from the plugin's source: each call prints itself
// with its arguments.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key)
    {
        Debug.Log("AppsFlyer: setAppsFlyerKey(" + key + ")");
    }

    public static void setIsDebug(bool isDebug)
    {
        Debug.Log("AppsFlyer: setIsDebug(" + isDebug + ")");
    }

    public static void setAppID(string appId)
    {
        Debug.Log("AppsFlyer: setAppID(" + appId + ")");
    }

    public static void init(string key)
    {
        Debug.Log("AppsFlyer: init(" + key + ")");
    }
}
