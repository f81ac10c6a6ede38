/*
 * Runs the main menu scene. Awake copies any test overrides into the saved user data and sizes the
 * camera. Start checks login time, refreshes the UI, may pull Facebook data or update older
 * achievements, and shows the menu. It then fades in unless the player arrives straight from the
 * boot scene, drops the logo in and starts the music. Update opens the quit dialog on Escape, and
 * pause, quit and focus events go to ApplicationController.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;


public class MainSceneManager : MonoBehaviour 
{
    public GameObject Logo;
    public GameObject Smoke;
    private bool adDisplayed;
    GameObject transition;
    private void Awake()
    {
        Screen.fullScreen = true;
		AdjustScreen();
        // Overrides apply only above neutral values: a test level above 1 sets both CurrentLevel
        // and Level, and positive coin or extra word counts replace the saved ones.
        if (TestConfig.Instance.level > 1)
        {
            UserData.Instance.GetService().CurrentLevel = TestConfig.Instance.level;
            UserData.Instance.GetService().Level = TestConfig.Instance.level;
        }

        if (TestConfig.Instance.coin > 0)
        {
            UserData.Instance.GetService().Coin = TestConfig.Instance.coin;
        }

        if (TestConfig.Instance.ExtraWord > 0) {
            UserData.Instance.GetService().LevelExtraWordFound = TestConfig.Instance.ExtraWord;
        }
    }

	void Start ()
    {        
        Debug.Log("Main Scene Start from scene" + GlobalVariables.fromScene);
        Debug.Log("Is first time enter: " + GlobalVariables.FirstEnter);
        adDisplayed = false;
        Functions.Instance.CheckLoginTime();
        UIManager.Instance.RefreshUI();
        CheckIfRecovered();
        // Runs on every start until GetUpdatedUsersAchievement becomes true.
        if (UserData.Instance.GetService().GetUpdatedUsersAchievement == false)
        {
            AchievementManager.Instance.CheckAchievementProgressForPreviousVersion();
        }

        MainSceneUIManager.Instance.ShowUI();

		if (TestConfig.Instance.Silence) {
			AudioManager.Instance.SetAudioEffectMute (true);	
			AudioManager.Instance.SetAudioMusicMute (true);	
		}


        // After a launch from the boot scene, fromScene is "LogoScene", so no fade-in plays here;
        // any other arrival or scene name plays the fade.
        if (SceneManager.GetActiveScene().name == "MainScene" && GlobalVariables.fromScene == "LogoScene")
        { 
            
        }
        else 
        {
            Transition.Instance.GetComponent<Transition>().PlayFadeInAnim();
        }
        
        PlayAnimations();
        AudioManager.Instance.PlayAudioMusic("background");
    }

    private void PlayAnimations()
    {
        PlayLogoAnimation();

    }

    private void PlayLogoAnimation()
    {
        // The logo starts at y = 10 and moves back to its scene position over 0.4 s with
        // easeOutBack, which overshoots before settling. iTween calls oncomplete by method name on
        // oncompletetarget, so renaming ShowSmokeParticleEffect breaks the callback without a
        // compile error.
        var oriPos = Logo.transform.position;
        Logo.transform.position = new Vector3(0, 10, 0);
        Logo.SetActive(true);

        iTween.Init(Logo);
        Hashtable hashtable = new Hashtable();
        hashtable.Add("position", oriPos);
        hashtable.Add("time", 0.4f);
        hashtable.Add("easeType", iTween.EaseType.easeOutBack);
        hashtable.Add("oncomplete", "ShowSmokeParticleEffect");
        hashtable.Add("oncompletetarget", this.gameObject);
        iTween.MoveTo(Logo, hashtable);
    }

    private void ShowSmokeParticleEffect() {
        Timer.Schedule(this, 0.2f, () => {
            // Replaces whatever the Smoke field held with the Logo child named Smoke.
            Smoke = Logo.transform.Find("Smoke").gameObject;
            Smoke.SetActive(true);
            Smoke.GetComponent<ParticleSystem>().Play();
        });
        
        Smoke = Logo.transform.Find("Smoke").gameObject;
        Smoke.SetActive(true);
        Smoke.GetComponent<ParticleSystem>().Play();
    }

    private void CheckIfRecovered()
    {
        // Data is fetched only when the Facebook helper exists, a login is active and
        // RecoveredData is still false.
        if (FacebookUtilities.Instance != null
            && FacebookUtilities.Instance.CheckFacebookLogin()
            && UserData.Instance.GetService().RecoveredData == false)
        {
            FacebookUtilities.Instance.GetAllData();
        }
    }
 
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            Debug.Log("escape clicked");

            // The quit dialog opens only when no other dialog is showing, so dialogs do not stack.
            if (!DialogManager.Instance.IsDialogShowing())
            {
                AudioManager.Instance.PlayAudioEffect("button_click");
                Debug.Log("escape clicked");
                DialogManager.Instance.ShowDialog("QuitDlg");
            }
        }

        if (Input.GetKey(KeyCode.Home))
        {
            Debug.Log("###home clicked");
        }

        if (Input.GetKey(KeyCode.Menu))
        {
            Debug.Log("###menu clicked");
        }
    }

    public void AdjustScreen()
    {
        // Same formula as InitGame.AdjustScreen, so the framing stays the same across the scene
        // switch.
        Camera.main.orthographicSize = 3.6f * (Screen.height / (float)Screen.width);
    }

    void OnApplicationPause(bool isPause)
    {
        Debug.Log("MainScene OnApplicationPause");
        ApplicationController.ProcessApplicationPause(isPause);
    }

    void OnApplicationQuit()
    {
        Debug.Log("MainScene OnApplicationQuit");
        ApplicationController.ProcessApplicationQuit();
    }

    void OnApplicationFocus()
    {
        Debug.Log("MainScene OnApplicationFocus");
        ApplicationController.ProcessApplicationFocus();
    }
}
