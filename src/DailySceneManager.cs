/*
 * Sets up the daily scene on start: it refreshes and shows the UI, fades in, fits the camera to
 * the screen and spawns the tutorial on a first visit. The back key is ignored while the tutorial
 * exists; otherwise it returns to the main scene. Pause and quit are passed on to
 * ApplicationController.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

public class DailySceneManager : MonoBehaviour
{
    public DailySceneManager() { }

    void Start() {

        UIManager.Instance.RefreshUI();
        DailySceneUIManager.Instance.ShowUI();
        Transition.Instance.GetComponent<Transition>().PlayFadeInAnim();
        AdjustScreen();

        if (!UserData.Instance.GetService().IfDailyUITutorialCompleted) {
            Instantiate(Resources.Load("Prefabs/UI/Tutorials/TutorialDailyUI"));
        }
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && TutorialDailyUI.Instance == null) {
            SceneSwitch.Instance.SwitchToMainScene("DailyScene");
        }
    }

	public void AdjustScreen() {
		float screenHeight = Screen.height;
		float screenWidth = Screen.width;
		Debug.Log("screenHeight = " + screenHeight);
		Debug.Log("screenWidth = " + screenWidth);

		float orthographicSize = Camera.main.orthographicSize;
		Debug.Log("orthographicSize" + orthographicSize);

		// The orthographic size is 3.6 times the height-to-width ratio, so a 1920x1080 portrait
		// screen gives 6.4.
		float targetOrthographicSize = 3.6f * (Screen.height * 1.0f / Screen.width);
		Debug.Log("cameraWidth" + targetOrthographicSize);

		Camera.main.orthographicSize = targetOrthographicSize;
	}

	void OnApplicationPause(bool isPause) {
		Debug.Log("###ChapterScene OnApplicationPause");
		ApplicationController.ProcessApplicationPause(isPause);
	}

	void OnApplicationQuit() {
		Debug.Log("on applicaiton quit");
		ApplicationController.ProcessApplicationQuit();
	}

}
