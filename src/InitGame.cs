/*
 * Boots the game from the first scene. Awake sets up configuration, the SDK, saved user data, the
 * frame rate and the camera size. Start spins the loading image, resets shared globals, starts ads
 * and schedules a callback. That callback runs two coroutines side by side: CheckVersion fetches
 * the remote version and sets the update flags, while AsyncLoad builds the managers, UI roots and
 * dialogs one frame at a time and then loads a scene. Both scene loaders hold activation back
 * until loading finishes and mark the launch in fromScene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.SceneManagement;
using System.Security;
using System.Security.Cryptography;
using ElbeLor.Pelnoro.Core;
using ElbeLor.GameEngine.Libs.Log;
using ElbeLor.Pelnoro.Conf;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using UnityEngine.Networking;

public class InitGame : MonoBehaviour
{
	private void Awake()
	{
        Configs.Init();
        SdkManager.initSDK();
        // Loaded in Awake, so Start and the coroutines it schedules see the saved values.
        UserData.Instance.Load();
		Input.multiTouchEnabled =false; 
		LogManager.Debug(LogTags.GENERAL,"***********   Game Init   ************");
        Input.multiTouchEnabled = false;
        Application.targetFrameRate = 60;
        AdjustScreen();
    }

	private AsyncOperation asyncMainScene;
    void Start()
	{
        Hashtable hashtable = new Hashtable();
        // iTween's RotateBy counts amounts in full turns, so z = -1 makes one revolution every 2.4
        // seconds, repeated without end.
        hashtable.Add("z", -1);
        hashtable.Add("time", 2.4);
        hashtable.Add("easeType", iTween.EaseType.linear);
        hashtable.Add("loopType", "loop");
        iTween.RotateBy(GameObject.Find("LoadingImg").gameObject, hashtable);

        GlobalVariables.RewardRecallDay = 0;
		// Each Start makes a new empty queue, which drops any dialog names queued before.
		GlobalVariables.DialogOpenList = new Queue<string>();
        GlobalVariables.updateText = string.Empty;

        // Nothing orders these two coroutines, so the version reply can arrive before or after
        // AsyncLoad switches scenes; until it is parsed, ShowUpdate and ForceUpdate keep their
        // earlier values.
        Timer.Schedule(
            this, 
            0.1f, 
            () => {
                StartCoroutine(AsyncLoad());
                StartCoroutine(CheckVersion());
            }
        );
        ElbeLorAdManager.Instance.Init();
        ElbeLorAdManager.Instance.RequestBanner();
    }

    private void CheckTime() {
        if (UserData.Instance.GetService().HintDiscountInitTime > DateTime.Now.Ticks) {
            UserData.Instance.GetService().HintDiscountAmount = 0;
            UserData.Instance.GetService().HintDiscountDuration = 0;
            UserData.Instance.GetService().HintDiscountInitTime = 0;
        }
        if (UserData.Instance.GetService().SaleStartTimeStamp > DateTime.Now.Ticks) {
            Debug.Log("user change back time clear super sale");
            UserData.Instance.GetService().SaleStartTimeStamp = 0;
            UserData.Instance.GetService().SaleCDStartTimeStamp = DateTime.Now.Ticks;
        }
    }

    /// <summary>
    /// Expects a reply of the form version#force#text. Example: "12#1#Please update", with
    /// GeneralConfig.Version 10 and FoundNewVersion 0, sets ShowUpdate, records 12 so the prompt is
    /// not raised again for that version, and sets ForceUpdate. Only parts[2] becomes the text, so
    /// a '#' inside the message cuts it short.
    /// </summary>
    IEnumerator CheckVersion() {
        var www = UnityWebRequest.Get(Constants.GetVersionURL);
        yield return www.Send();
        var rawData = www.downloadHandler.text;
        www.Dispose();
        if (rawData != null && rawData != string.Empty && rawData != "null") {
            string[] parts = rawData.Split('#');
            int versionValue;
            int force;
            // An error page or a malformed reply is not a version: nothing is shown then.
            if (parts.Length > 2 && int.TryParse(parts[0], out versionValue) && int.TryParse(parts[1], out force)) {
                GlobalVariables.updateText = parts[2];
                Debug.Log("New Version " + versionValue);
                Debug.Log("Current Version " + GeneralConfig.Version);
                Debug.Log("Already show update version " + UserData.Instance.GetService().FoundNewVersion);
                Debug.Log("updateText " + GlobalVariables.updateText);
                if (versionValue > GeneralConfig.Version && UserData.Instance.GetService().FoundNewVersion != versionValue) {
                    GlobalVariables.ShowUpdate = true;
                    UserData.Instance.GetService().FoundNewVersion = versionValue;
                    Debug.Log("Show Need Update " + GlobalVariables.ShowUpdate.ToString());
                }
                // The force flag is applied whether or not the remote version is newer.
                if (force == 1) {
                    GlobalVariables.ForceUpdate = true;
                } else {
                    GlobalVariables.ForceUpdate = false;
                }
            }
        }
        // Runs even when the request fails; each stored version is filled only while it is still
        // 0, so a value once set is kept.
        if (UserData.Instance.GetService().StartVersion == 0) {
            UserData.Instance.GetService().StartVersion = GeneralConfig.Version;
        }
        if (UserData.Instance.GetService().PreviousVersion == 0) {
            UserData.Instance.GetService().PreviousVersion = GeneralConfig.Version;
        }
    }

    IEnumerator AsyncLoad()
    {
        Debug.Log("AsyncLoad");
        var myGameTransform = GameObject.Find("MyGame").transform;
        AchievementManager.Init();
        // Each yield return null hands back control for a frame, spreading the prefab loading over
        // many frames so the loading image keeps turning.
        yield return null;
        
        GameObject audio = Instantiate(Resources.Load<GameObject>("Prefabs/Common/AudioManager"));
        audio.transform.SetParent(myGameTransform);
        yield return null;
        
        GameObject sceneTransition = Instantiate(Resources.Load<GameObject>("Prefabs/Common/SceneTransition"));
        sceneTransition.transform.SetParent(myGameTransform);
        yield return null;

        GameObject sceneSwitch = Instantiate(Resources.Load<GameObject>("Prefabs/Common/sceneSwitcher"));
        sceneSwitch.transform.SetParent(GameObject.Find("MyGame").transform);
        yield return null;

        GameObject topCanvas = Instantiate(Resources.Load<GameObject>("Prefabs/Common/TopCanvas"));
        yield return null;

        GameObject mainSceneUI = Instantiate(Resources.Load<GameObject>("Prefabs/UI/MainSceneUI"));
        yield return null;

        GameObject gameSceneUI = Instantiate(Resources.Load("Prefabs/UI/GameSceneUI")) as GameObject;
        yield return null;

        GameObject chapterSceneUI = Instantiate(Resources.Load<GameObject>("Prefabs/UI/ChapterSceneUI"));
        yield return null;

        GameObject dailySceneUI = Instantiate(Resources.Load<GameObject>("Prefabs/UI/DailySceneUI"));
        yield return null;

        GameObject dialogs = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Dialogs/Dialogs"));
        yield return null;

        GameObject maskDlg = Instantiate(Resources.Load("Prefabs/UI/Dialogs/MaskDlg")) as GameObject;
        yield return null;

        GameObject transMaskDlg = Instantiate(Resources.Load("Prefabs/UI/Dialogs/TransMaskDlg")) as GameObject;
        yield return null;

        // One dialog is created for each name in GameDialogs, inside the Dialogs instance, one per
        // frame.
        foreach(string dlg in DialogManager.Instance.GameDialogs) {

            DialogManager.Instance.CreateDialog(dialogs, dlg);
            yield return null;
        }




        if (UserData.Instance.GetService().TutorialProgress < 7) // not done yet
        {
            GameObject tutorialManager = Instantiate(Resources.Load("Prefabs/UI/TutorialManager")) as GameObject;
            // Built only while TutorialProgress is below 7, under the UI child of MyGame.
            tutorialManager.transform.SetParent(myGameTransform.Find("UI"));
        }
        GlobalVariables.SuperSaleDisplayed = false;
        Debug.Log("notification enabled " + UserData.Instance.GetService().NotificationEnabled.ToString());
        Debug.Log("super sale cd start timestamp " + UserData.Instance.GetService().SaleCDStartTimeStamp);
        NotificationManager.RegisterForNotification();
        NotificationManager.UnregisterAllNotifications();

        Debug.Log("init spinned " + UserData.Instance.GetService().Spinned);

        // The dialogs built above are closed before the switch, and FirstEnter chooses build index
        // 2 over index 1.
        DialogManager.Instance.CloseAllDialogs();
        if (GlobalVariables.FirstEnter)
        {
            StartCoroutine(LoadGameScene());
        }
        else
        {
            StartCoroutine(LoadMainScene());
        }
        yield return null;
    }

    IEnumerator LoadMainScene()
    {
        Debug.Log("LoadMainScene");
        asyncMainScene = SceneManager.LoadSceneAsync(1);
        // While activation is held back, Unity stops reporting progress at 0.9 once loading is
        // done, which is the point the check below waits for. The check then sets fromScene, which
        // MainSceneManager reads to skip its fade-in, and lets the scene activate.
        asyncMainScene.allowSceneActivation = false;

        while (!asyncMainScene.isDone)
        {
            Debug.Log("asyncMainScene.progress " + asyncMainScene.progress);
            if (asyncMainScene.progress == 0.9f)
            {
                GlobalVariables.fromScene = "LogoScene"; // indicating launch up from Init scene, for animation purpose
                asyncMainScene.allowSceneActivation = true;
            }
            yield return null;
        }      
        yield return asyncMainScene;
    }

    IEnumerator LoadGameScene()
    {
        asyncMainScene = SceneManager.LoadSceneAsync(2);
        // Same hold-and-release sequence as LoadMainScene, for build index 2.
        asyncMainScene.allowSceneActivation = false;

        while (!asyncMainScene.isDone)
        {
            Debug.Log("asyncMainScene.progress " + asyncMainScene.progress);
            if (asyncMainScene.progress == 0.9f)
            {
                GlobalVariables.fromScene = "LogoScene"; // indicating launch up from Init scene, for animation purpose
                asyncMainScene.allowSceneActivation = true;
            }
            yield return null;
        }
        yield return asyncMainScene;
    }

    public void AdjustScreen()
    {
        // Orthographic size is half the visible height, so scaling it by height over width keeps
        // the visible width at 7.2 units on any aspect ratio. Example: 1080 by 1920 gives 3.6 *
        // 1.777… = 6.4, a view 12.8 units tall.
        Camera.main.orthographicSize = 3.6f * (Screen.height / (float)Screen.width);
    }
}
