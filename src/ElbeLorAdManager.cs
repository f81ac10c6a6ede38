/*
 * Chooses which ad network serves each banner, interstitial and rewarded video by weighted random
 * choice, and applies the game's rules for when ads may appear at all. Awake fills default weights
 * keyed by network name, Start launches a download that can overwrite them, and Init must run
 * after each network manager's Awake so it can map every AdProvider to that manager's Instance.
 * The Get*Provider methods draw a network by weight from a copy of a table, dropping any whose ad
 * is not loaded, until one is found or the copy is empty. The Show and Request methods first check
 * the player's purchase, level and watch-count state.
 */
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.Networking;

public class ElbeLorAdManager : MonoBehaviour
{

    /// <summary>
    /// Only the last ElbeLorAdManager to run Awake is reachable through Instance.
    /// </summary>
    private static ElbeLorAdManager instance = null;

    public static ElbeLorAdManager Instance
    {
        get
        {
            return instance;
        }
    }

    private void Awake()
    {
        instance = this;

        // These defaults are what the pickers use until the download finishes, and afterwards if
        // it yields nothing usable. Each key must be the exact name of an AdProvider member,
        // because the pickers pass it to Enum.Parse.
        bannerAdWeight = new Dictionary<string, int>();
		bannerAdWeight.Add("Admob", 100);
		bannerAdWeight.Add("Facebook", 0);
    
        interstitialAdWeight = new Dictionary<string, int>();
        interstitialAdWeight.Add("Admob", 50);
        interstitialAdWeight.Add("AppLovin", 0);
        interstitialAdWeight.Add("Facebook", 50);
		interstitialAdWeight.Add("UnityAds", 0);
		interstitialAdWeight.Add("ChartBoost", 0);

        rewardVideoAdWeight = new Dictionary<string, int>();
        rewardVideoAdWeight.Add("Admob", 20);
        rewardVideoAdWeight.Add("AppLovin", 20);
        rewardVideoAdWeight.Add("Facebook", 0);
		rewardVideoAdWeight.Add("UnityAds", 20);
		rewardVideoAdWeight.Add("ChartBoost", 0);

    }
   

	/// <summary>
	/// Filled by Init; until then every lookup in the Get*Provider methods throws
	/// KeyNotFoundException.
	/// </summary>
	Dictionary<AdProvider, BaseAdManager> bannerProvider = new Dictionary<AdProvider, BaseAdManager>() ; 

	Dictionary<AdProvider, BaseAdManager> interstitialProvider = new Dictionary<AdProvider, BaseAdManager>();

	Dictionary<AdProvider, BaseAdManager> rewardVideoProvider = new Dictionary<AdProvider, BaseAdManager>();

    private Dictionary<string, int> bannerAdWeight;

    private Dictionary<string, int> interstitialAdWeight;

    private Dictionary<string, int> rewardVideoAdWeight;

    /// <summary>
    /// Set as soon as the request returns, whether or not the body held usable weights.
    /// </summary>
    bool adWeightDownloaded = false;

    public bool rewardVideoLoaded;

    void Start () {
        GetAdWeightData();
    }

	const bool TEST_VIDEO = false;


	/// <summary>
	/// Stores each manager's static Instance as it is at call time, so a manager whose Awake has
	/// not run yet is stored as null and a later IsXLoaded call on it throws
	/// NullReferenceException. All three maps hold the same five managers.
	/// </summary>
	public void Init(){
		
		bannerProvider[AdProvider.Admob] = AdmobManager.Instance;
		bannerProvider[AdProvider.AppLovin] = AppLoveinManager.Instance;
		bannerProvider[AdProvider.UnityAds] = UnityAdsManager.Instance;
		bannerProvider[AdProvider.ChartBoost] = ChartBoostManager.Instance;
		bannerProvider[AdProvider.Facebook] = FacebookAdManager.Instance;


		interstitialProvider[AdProvider.Admob] = AdmobManager.Instance;
		interstitialProvider[AdProvider.AppLovin] = AppLoveinManager.Instance;
		interstitialProvider[AdProvider.UnityAds] = UnityAdsManager.Instance;
		interstitialProvider[AdProvider.ChartBoost] = ChartBoostManager.Instance;
		interstitialProvider[AdProvider.Facebook] = FacebookAdManager.Instance;


		rewardVideoProvider[AdProvider.Admob] = AdmobManager.Instance;
		rewardVideoProvider[AdProvider.AppLovin] = AppLoveinManager.Instance;
		rewardVideoProvider[AdProvider.UnityAds] = UnityAdsManager.Instance;
		rewardVideoProvider[AdProvider.ChartBoost] = ChartBoostManager.Instance;
		rewardVideoProvider[AdProvider.Facebook] = FacebookAdManager.Instance;
	}


    public BaseAdManager GetBannerProvider()
    {
		Debug.Log ("GetBannerProvider");

		// Works on a copy so that dropping unloaded networks does not change the stored weights
		// for the next call. Example: with Admob 50 and Facebook 50, if Facebook is drawn but not
		// loaded it is removed and the next draw comes from Admob alone; if Admob is also not
		// loaded the copy empties and null is returned.
		Dictionary<string, int> tempDict = new Dictionary<string, int> (bannerAdWeight);

		while (tempDict.Count > 0) {
			string adProvider = MathTool.GetRandomKeyFromWeightDict (tempDict);
			// A "None" result falls back to Admob only, and the method returns Admob or null at
			// once without trying the keys still in the copy.
			if (adProvider == "None") {
				 Debug.Log ("Error get banner provider failed, use default");
				BaseAdManager defaultProvider = bannerProvider [AdProvider.Admob];
				if (defaultProvider.IsBannerLoaded ()) {
					Debug.Log ("default banner provider loaded");
					return defaultProvider;
				} else {
					Debug.Log ("default banner provider not loaded return null");
					return null;
				}
			} else {
				// A key that names no AdProvider member makes Enum.Parse throw ArgumentException,
				// and the match is case-sensitive, so downloaded names must match the enum
				// exactly.
				BaseAdManager provider = bannerProvider [(AdProvider)System.Enum.Parse (typeof(AdProvider), adProvider)];
				if (provider.IsBannerLoaded ()) {
					 Debug.Log ("get banner provider " + adProvider);
					return provider;
				} else {
					tempDict.Remove (adProvider);
				}
			}
		}

		return null;
    }

	public BaseAdManager GetInterstitialProvider()
    {
		Dictionary<string, int> tempDict = new Dictionary<string, int> (interstitialAdWeight);

		while (tempDict.Count > 0) {
			string adProvider = MathTool.GetRandomKeyFromWeightDict (tempDict);
			Debug.Log ("adProvider " + adProvider);

			if (adProvider == "None") {
				 Debug.Log ("Error get interstitial provider failed, use default");
				BaseAdManager defaultProvider = interstitialProvider [AdProvider.Admob];
				if (defaultProvider.IsInterstitialLoaded ()) {
					Debug.Log ("default interstitial provider loaded");
					return defaultProvider;
				} else {
					Debug.Log ("default interstitial provider not loaded return null");
					return null;
				}
			} else {
				BaseAdManager provider = interstitialProvider [(AdProvider)System.Enum.Parse (typeof(AdProvider), adProvider)];
				if (provider.IsInterstitialLoaded ()) {
					 Debug.Log ("get interstitial provider " + adProvider);
					return provider;
				} else {
					tempDict.Remove (adProvider);
				}
			}
		}

		return null;
    }

	public BaseAdManager GetRewardVideoProvider()
    {
		Dictionary<string, int> tempDict = new Dictionary<string, int> (rewardVideoAdWeight);
  
		while (tempDict.Count > 0) {
			string adProvider = MathTool.GetRandomKeyFromWeightDict (tempDict);

			if (adProvider == "None") {
				 Debug.Log ("Error get reward video provider failed, use default");
				BaseAdManager defaultProvider = rewardVideoProvider [AdProvider.Admob];
				if (defaultProvider.IsRewardVideoLoaded ()) {
					Debug.Log ("default reward video provider loaded");
					return defaultProvider;
				} else {
					Debug.Log ("default reward video provider not loaded return null");
					return null;
				}
			} else {
				BaseAdManager provider = rewardVideoProvider [(AdProvider)System.Enum.Parse (typeof(AdProvider), adProvider)];
				if (provider.IsRewardVideoLoaded ()) {
					 Debug.Log ("get reward video provider " + adProvider);
					return provider;
				} else {
					tempDict.Remove (adProvider);
				}
			}
		}

		return null;
    }
		

    /// <summary>
    /// Nothing is shown if the player bought ad removal or is below the configured start level, or
    /// if no network has an interstitial ready.
    /// </summary>
    public void ShowInterstitial()
    {
        if (IsShowInterstitial())
        {
			BaseAdManager adManager = GetInterstitialProvider();

            if (adManager != null)
            {
                Debug.Log("get interstitial provider " + adManager);
                GlobalVariables.ResumeFromDesktop = false;
                adManager.ShowInterstitial();
            }
            else
            {
                Debug.Log("can not get Interstitial provider");
            }
        }
    }


    public void ShowRewardVideo()
    {
        if (IsShowRewardVideo())
        {
			BaseAdManager adManager = GetRewardVideoProvider();

            if (adManager != null)
            {
                GlobalVariables.ResumeFromDesktop = false;

                // The count rises when the video is handed to a provider, before any completion
                // callback, so a video that fails to play still counts towards
                // GameConfig.RewardVideoLimit in IsShowRewardVideo.
                UserData.Instance.GetService().RewardVideoWatchCount++;

				adManager.ShowRewardVideo ();
            }
            else
            {
                Debug.Log("can not get reward video provider");
            }
        }
    }

	/// <summary>
	/// Set by RequestBanner or by the first ShowBanner, so later ShowBanner and HideBanner calls
	/// reuse the same network instead of drawing again.
	/// </summary>
	private BaseAdManager currentBannerProvider;

    public void ShowBanner()
    {
        if (IsShowBanner())
        {
			if (currentBannerProvider == null) {
				currentBannerProvider = GetBannerProvider ();
				if (currentBannerProvider != null) {
					currentBannerProvider.ShowBanner ();
				} else {
					Debug.Log ("can not get banner provider");
				}
			} else {
				Debug.Log ("already have banner provider");
				currentBannerProvider.ShowBanner ();
			}
        }
    }

    public void RequestBanner()
    {
		Debug.Log ("elbelor ad manager RequestBanner");

        if (IsShowBanner())
        {
			Debug.Log ("do show banner");

            Umeng.Analytics.Event("ShowBanner");

            string deviceName = SystemInfo.deviceModel;

			// Any device whose model string contains one of these substrings always gets the
			// Facebook banner, skipping both the weighted draw and the IsBannerLoaded check.
			if (deviceName.Contains ("SM-G928T") || deviceName.Contains ("SM-G9280") || deviceName.Contains ("SM-G9287") || deviceName.Contains ("SM-G9287C")
				|| deviceName.Contains ("SM-G928C") || deviceName.Contains ("SM-G928R4") || deviceName.Contains ("SM-G928P") || deviceName.Contains ("SM-G928G") 
				|| deviceName.Contains ("SM-G928I") || deviceName.Contains ("SM-G928F") || deviceName.Contains ("SM-G928K") || deviceName.Contains ("SM-G928L") 
				|| deviceName.Contains ("SM-G928S")|| deviceName.Contains ("SM-G955U") || deviceName.Contains("L39h") || deviceName.Contains("C6902") ||
				deviceName.Contains("C6903") || deviceName.Contains("C6906") || deviceName.Contains("C6943")) {

				BaseAdManager adManager = FacebookAdManager.Instance;
				adManager.RequestBanner ();
                currentBannerProvider = adManager;
			} 
            else
            {
				// Each request draws again and replaces currentBannerProvider, so the network
				// picked here is the one ShowBanner and HideBanner use afterwards.
				BaseAdManager adManager = GetBannerProvider();

                if (adManager != null)
                {
					adManager.RequestBanner ();
					currentBannerProvider = adManager;
                  
                }
                else
                {
                    Debug.Log("can not get banner provider");
                }

               
            }
        }
    }

    public void HideBanner()
    {
		// Does nothing when no banner network has been chosen yet.
		if (currentBannerProvider!=null) {
			currentBannerProvider.HideBanner ();
		}
    }

    private bool IsShowInterstitial()
    {
        if (UserData.Instance.GetService().RemoveAdPurchased || UserData.Instance.GetService().Level < GameConfig.StartLevels[GameConfig.InterstitialAd])
        {
            return false;
        }

        return true;
    }

    private bool IsShowRewardVideo()
    {
        // Example: with a limit of 5 and a watch count of 5, the third condition holds and no
        // rewarded video is offered until the count changes.
        if (UserData.Instance.GetService().RemoveAdPurchased || UserData.Instance.GetService().Level < GameConfig.StartLevels[GameConfig.RewardVideoStartLevel] || UserData.Instance.GetService().RewardVideoWatchCount >= GameConfig.RewardVideoLimit)
        {
            return false;
        }

        return true;
    }

    private bool IsShowBanner()
    {
		if (UserData.Instance.GetService().RemoveAdPurchased || GlobalVariables.FirstEnter)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks every mapped network regardless of its weight. Before Init the map is empty, so this
    /// returns false.
    /// </summary>
    public bool IsRewardVideoLoaded()
    {
		if (IsShowRewardVideo ()) {
			foreach (KeyValuePair<AdProvider, BaseAdManager> kvp in rewardVideoProvider) {
				if (rewardVideoProvider [kvp.Key].IsRewardVideoLoaded ()) {
					return true;
				}
			}
		}

        return false;
    }
 
   
    public void GetAdWeightData()
    {
        Debug.Log("GetAdWeightData");

        StartCoroutine(RetrieveDataCallback(Constants.GetAdWeightURL));
    }

  
    IEnumerator RetrieveDataCallback(string url)
    {
        UnityWebRequest www = UnityWebRequest.Get(url);
        yield return www.Send();
        Debug.Log("RetrieveDataCallback");

        // Set before the body is examined, so it is true even when the body is empty or not valid
        // weight data.
        adWeightDownloaded = true;

        string jsonText = www.downloadHandler.text;
        www.Dispose();

        Debug.Log("get json text " + jsonText); 
		 
        // An empty body leaves the weights from Awake, or from an earlier download, in place.
        if (jsonText == null || jsonText == string.Empty)
        {
            Debug.Log(" can not get weight data, use default");
        }
        else {
          

            Debug.Log("ad weight data " + jsonText);

			// Not JSON (an error page), or a section missing: the weights stay as they are.
			JObject json = null;
			try
			{
				json = JObject.Parse(jsonText);
			}
			catch (Newtonsoft.Json.JsonReaderException)
			{
			}
			// All three sections must be present, or no section is applied, so an incomplete body
			// never updates only some of the tables.
			if (json == null || json["Banner"] == null || json["Interstitial"] == null || json["RewardVideo"] == null)
			{
				Debug.Log(" can not get weight data, use default");
				yield break;
			}

			JToken banner = json["Banner"];
			Debug.Log("banner weight data" + json["Banner"].ToString());
			// Names in a section overwrite or add entries, and networks absent from the download
			// keep their earlier weights. A value that cannot convert to int makes ToObject throw
			// inside the coroutine, which stops the remaining updates.
			foreach (JProperty item in banner)
			{
				bannerAdWeight[item.Name] = item.Value.ToObject<int>();
			}

			JToken interstitial = json["Interstitial"];
		 	Debug.Log("interstitial weight data" + json["Interstitial"].ToString());
			foreach (JProperty item in interstitial)
			{
				interstitialAdWeight[item.Name] = item.Value.ToObject<int>();
			}


			JToken rewardVideo = json["RewardVideo"];
			Debug.Log("RewardVideo weight data" + json["RewardVideo"].ToString());
			foreach (JProperty item in rewardVideo)
			{
				rewardVideoAdWeight[item.Name] = item.Value.ToObject<int>();
			}
        }

       
        yield return null;
    }
}
