/*
 * Sets up the chapter scene when it loads. On Start it refreshes the shared UI, shows the chapter
 * UI panel, fades in and fits the camera to the screen width. It also passes pause and quit events
 * on to ApplicationController.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;

using UnityEngine.SceneManagement;

public class ChapterSceneManager:MonoBehaviour{

	public GameObject chapters;
	void Awake(){
		if(UserData.Instance.GetService().Level >=GameConfig.StartLevels[GameConfig.InterstitialAd]
		   &&!UserData.Instance.GetService().RemoveAdPurchased){}
	}
	
	void Start(){
		UIManager.Instance.RefreshUI();
		

		ChapterSceneUIManager.Instance.ShowUI();
		Transition.Instance.GetComponent<Transition>().PlayFadeInAnim();

		AdjustScreen();
		
		Debug.Log(UserData.Instance.GetService().CurrentLevel);
	}

	public void AdjustScreen(){
		float screenHeight = Screen.height;
		float screenWidth = Screen.width;
		Debug.Log("screenHeight = "+screenHeight);
		Debug.Log("screenWidth = "+screenWidth);

		float orthographicSize= Camera.main.orthographicSize;
		Debug.Log("orthographicSize"+orthographicSize);
		// Orthographic size is half the visible height, so 3.6 × height/width keeps the visible
		// width at 7.2 world units on any screen; a 1080×1920 portrait screen gives 3.6 × 1.777 ≈
		// 6.4.
		float targetOrthographicSize = 3.6f*(Screen.height*1.0f/Screen.width);
		Debug.Log("cameraWidth"+targetOrthographicSize);

		Camera.main.orthographicSize =targetOrthographicSize;



	}
	private void OnApplicationPause(bool isPause){
		Debug.Log("###ChapterScene OnApplicationPause");
		ApplicationController.ProcessApplicationPause(isPause);
	}
	
	private void OnApplicationQuit(){
		Debug.Log("on applicaiton quit");
		
		ApplicationController.ProcessApplicationQuit();
	}
	private void OnEnable(){
		// The chapter list is shown only in normal games.
		if(GlobalVariables.GameType==Constants.NormalGame){
			chapters.SetActive(true);
		}else{
			chapters.SetActive(false);
		}
	}

}
