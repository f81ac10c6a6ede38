/*
 * Configures AppsFlyer in Awake by setting the dev key, turning on debug mode, taking the app ID
 * from GeneralConfig.PackageName, then initializing.
 */
using UnityEngine;

using ElbeLor.Pelnoro.Conf;

public class AppsflyerManager : MonoBehaviour
{


    #region MonoBehaviour Implementation

    void Awake()
    {
        AppsFlyer.setAppsFlyerKey("YOUR_APPSFLYER_DEV_KEY");
        AppsFlyer.setIsDebug(true);
        AppsFlyer.setAppID(GeneralConfig.PackageName);
        AppsFlyer.init("YOUR_APPSFLYER_DEV_KEY");

    }

    #endregion

}
