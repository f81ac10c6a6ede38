/*
 * Runs the chapter scene's UI panel as a singleton. Awake moves the panel under the scene's UI
 * object and hides it. ChapterSceneManager later calls ShowUI, and the panel's OnEnable then fills
 * the header for normal or daily-challenge play and re-enables the buttons. Home, Return and the
 * Escape key each start the fade-out and load the next scene after 0.6 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Core.UI;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;

public class ChapterSceneUIManager:MonoBehaviour{
	
	public Text currentChapterLabel;
	public Text currentProgressLabel;
	public GameObject currentLevel;
	public GameObject dailyChallenge;

	public GameObject titleBg;

	public GameObject[] Buttons;
	
	int currChapter =-1;//record opened chapter
	
	static ChapterSceneUIManager instance;
	public static ChapterSceneUIManager Instance{
		get{
			return instance;
		}
	}

	void Awake(){
		instance = this;
		// Needs an active object named UI in the scene; scale and position are forced after
		// reparenting so the panel sits at unit scale at the parent's origin.
		gameObject.transform.SetParent(GameObject.Find("UI").transform);
		gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1,1,1);
		gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0,0,1);
		gameObject.SetActive(false);//hide in GameScene

	}

	void Start(){
		//adjust width by iphone x
		Vector2 rectSize;
		rectSize =titleBg.GetComponent<RectTransform>().sizeDelta;
		// Width in canvas units is screen width × DesignHeight / screen height, so the title
		// background spans the whole screen on any aspect ratio, while its height stays as
		// authored.
		titleBg.GetComponent<RectTransform>().sizeDelta = new Vector2(Screen.width*UIConfig.DesignHeight/Screen.height,rectSize.y);
		
		
		
		
		
	}
	public void UpdateCamera(){
		gameObject.GetComponent<Canvas>().worldCamera = Camera.main;
		gameObject.GetComponent<Canvas>().sortingLayerName ="UI";
		gameObject.GetComponent<Canvas>().sortingOrder = UIConfig.BaseUISortingOrder;
	}

	void OnEnable(){
		if(GlobalVariables.GameType==Constants.NormalGame){
			currentChapterLabel.text = "Chapter "+UserData.Instance.GetService().Chapter;
			currentProgressLabel.text = "Level "+UserData.Instance.GetService().Level;
			currentChapterLabel.gameObject.SetActive(true);
			currentLevel.SetActive(true);
			dailyChallenge.SetActive(false);
		}else{
			currentChapterLabel.gameObject.SetActive(false);
			currentLevel.SetActive(false);
			dailyChallenge.SetActive(true);
		}
		// Turned back on each time the panel is shown, because ChapterGenerator's tutorial turns
		// these buttons off.
		ToggleBtnClicks(true);
	}

	public void ShowUI(){
		gameObject.SetActive(true);
	}

	public void HideUI(){
		gameObject.SetActive(false);
	}

	
	public void HomeBtnClicked(){
			GameObject transition = GameObject.FindGameObjectWithTag("Transition");
			transition.GetComponent<Transition>().PlayFadeOutAnim();
			Timer.Schedule(this,0.6f,()=>{
				SceneManager.LoadScene("MainScene");
				transition.GetComponent<Transition>().PlayFadeInAnim();
			});

	}
	public void ReturnBtnClicked(){
		GameObject transition = GameObject.FindGameObjectWithTag("Transition");
		transition.GetComponent<Transition>().PlayFadeOutAnim();
		Timer.Schedule(this,0.6f,()=>{
			// Goes back to whichever scene GlobalVariables.fromScene names; no fade-in is started
			// here.
			SceneManager.LoadScene(GlobalVariables.fromScene);
		});

	}

	public void ToggleBtnClicks(bool enable){
		for(int i=0;i<Buttons.Length;i++){
			Buttons[i].SetActive(enable);
		}
	}

    void Update(){
        if (Input.GetKeyDown(KeyCode.Escape))
        {
			ReturnBtnClicked();
        }
    }

}
