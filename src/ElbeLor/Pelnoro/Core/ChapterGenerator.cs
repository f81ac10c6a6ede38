/*
 * Builds the scrolling chapter list and each chapter's expandable level list from GameConfig and
 * the player's progress in UserData. Start creates one widget per chapter, opens the player's
 * current chapter already expanded and scrolls the viewport to the current level. When
 * GlobalVariables.Wintype is "Chapter", it also plays a badge animation. Opening and closing a
 * chapter is animated with iTween: the widget's height is tweened through StretchItem.Stretch
 * while its level container slides, and the viewport height grows or shrinks by the same amount,
 * held in currBonusHeight. Level buttons load GameScene; locked chapters and levels only show a
 * tip.
 */
using UnityEngine;
using System.Collections;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace ElbeLor.Pelnoro.Core
{
	public class ChapterGenerator : MonoBehaviour
	{
		public GameObject chapterSelector;
		public GameObject chapterRoot;
		
		/// <summary>
		/// Index of the chapter whose levels are open, or -1 when none is.
		/// </summary>
		int currChapter;
		/// <summary>
		/// Extra height added for the open chapter's levels; ChapterBtnClicked sets it before
		/// opening and StretchChapterItem reads it, so the widget and the viewport change by the
		/// same amount.
		/// </summary>
		float currBonusHeight;

		const int ChapterItemWidth = 689;
		const int ChapterItemHeight = 171;
		const int LevelItemWidth = 640;
		const int LevelItemHeight = 108;
		const int LevelItemSpacing = 8;
		const int HeightModifier = 22;
		/// <summary>
		/// Passed to iTween as a speed, not a duration, so chapters with more levels take longer to
		/// open and close.
		/// </summary>
		const int LevelItemSpeed = 4000;
		
		/// <summary>
		/// Tutorial overlay created by ShowTutorial; the next level click destroys it.
		/// </summary>
		GameObject tute;
		
		/// <summary>
		/// One widget per chapter, indexed from 0, while the user Chapter counts from 1.
		/// </summary>
		GameObject[] chapterSelectorList;
		static ChapterGenerator instance;
		public static ChapterGenerator Instance{
			get{
				return instance;
			}
		}
		
		//initialize varibales here
		void Awake ()
		{
			instance=this;
			currChapter=-1;
			currBonusHeight=0;
		}

		// Use this for initialization
		void Start ()
		{
			InitChapters();	
			ScrollToCurrentLevel();

		}

		public void LevelBtnClicked(int lv){
			Debug.Log("goto level "+lv);
			// A level click during the tutorial removes its overlay first.
			if(tute!=null){
				Destroy(tute);
				tute=null;
			}
			Debug.Log("UserData.Instance.GetService().Level "+UserData.Instance.GetService().Level);

			AudioManager.Instance.PlayAudioEffect("button_click");
			
			// Levels above the reached Level are locked; the reached level and all earlier ones
			// can be played.
			if(UserData.Instance.GetService().Level < lv){
				TopCanvasManager.Instance.ShowTip(Constants.TipLevelLocked);
				return;
			}
			// CurrentLevel is recorded before the scene change; GameScene loads 0.6 seconds after
			// the fade-out starts.
			UserData.Instance.GetService().CurrentLevel = lv;
			
			GameObject transition = GameObject.FindGameObjectWithTag("Transition");
			transition.GetComponent<Transition>().PlayFadeOutAnim();
			GameSceneUIManager.Instance.SetChapter();
			Timer.Schedule(this,0.6f,()=>{
				SceneManager.LoadScene("GameScene");
				transition.GetComponent<Transition>().PlayFadeInAnim();
			});
		}

		public void HomeBtnClicked(){
			AudioManager.Instance.PlayAudioEffect("button_click");
			GameObject transition = GameObject.FindGameObjectWithTag("Transition");
			transition.GetComponent<Transition>().PlayFadeOutAnim();
			Timer.Schedule(this,0.6f,()=>{
				SceneManager.LoadScene("MainScene");
				transition.GetComponent<Transition>().PlayFadeInAnim();
			});
		}

		public void InitChapters(){
			Debug.Log("init chapters");
			int chapterNum = GameConfig.TotalChapter;
			Debug.Log("chapter num "+chapterNum);
			Debug.Log("User Level "+UserData.Instance.GetService().Level);
			Debug.Log("User Chapter "+UserData.Instance.GetService().Chapter);
			Debug.Log("Currenet Level "+UserData.Instance.GetService().CurrentLevel);

			chapterSelectorList = new GameObject[chapterNum];//hold all chapter Items
			
			for(int i=0; i<chapterNum; i++){
				GameObject chapter;
				// The user Chapter is 1-based, so with Chapter 3, indices 0 and 1 are cleared, 2
				// is current and 3 onward are locked.
				if(i>UserData.Instance.GetService().Chapter-1){//locked chapter
					chapter= Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectChapterDisabled"));

					Text progressText = chapter.transform.Find("ProgressText").gameObject.GetComponent<Text>();
					progressText.text = 0 + "/" + GameConfig.GetLevelsNum(i);
				}else if(i==UserData.Instance.GetService().Chapter-1){
					chapter = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectChapterCurrent"));
					
					Text progressText = chapter.transform.Find("Badge").Find("ProgressText").gameObject.GetComponent<Text>();
					// Progress in the current chapter counts the levels reached past its first
					// level: start level 21 and Level 25 show "4/N" for N levels.
					int passedLevels = UserData.Instance.GetService().Level - GameConfig.ChapterStartLevels[i];
					progressText.text = passedLevels.ToString()+"/"+GameConfig.GetLevelsNum(i);
				}else{
					chapter= Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectChapterCleared"));
				}
				chapterSelectorList[i] =chapter;
				chapter.transform.SetParent(chapterRoot.transform,false);
				// The index is stored as a name; the button below is renamed to it, and the name
				// is parsed back on click.
				chapter.name = i.ToString();
				Text chapterText = chapter.transform.Find("Text").gameObject.GetComponent<Text>();
				chapterText.text = (i+1).ToString();
				
				Text themeText = chapter.transform.Find("ThemeText").gameObject.GetComponent<Text>();
				themeText.text = GameConfig.ChapterThemes[i];

				Text lettersNumText = chapter.transform.Find("LetterMaxText").gameObject.GetComponent<Text>();
				lettersNumText.text = GameConfig.ChapterLettersNum[i]+" letters max";
				
				if(i<=chapterNum){
					Button btn = chapter.GetComponentInChildren<Button>();
					btn.transform.name = i.ToString();

					// The handler reads the index from the button name at click time and passes
					// false, so the levels animate open.
					btn.onClick.AddListener(()=>{
						ChapterBtnClicked(int.Parse(btn.transform.name),false);
					});
					
				}
			}
		}

		public void ScrollToCurrentLevel(){
			int currActiveChapter = UserData.Instance.GetService().Chapter-1;//set current chapter index, not user index -1

			GameObject viewport = GameObject.FindGameObjectWithTag("ChapterViewPort");
			RectTransform chapterContainer = viewport.GetComponent<RectTransform>();

			// Base viewport height is every collapsed chapter plus 140 units of margin (10
			// chapters give 1850); ChapterBtnClicked then adds the open chapter's level height.
			chapterContainer.sizeDelta = new Vector2(chapterContainer.sizeDelta.x, GameConfig.TotalChapter*ChapterItemHeight+120+20);

			// Passing true builds the levels already expanded with no tween, so the scroll offset
			// computed next matches the final layout.
			ChapterBtnClicked(currActiveChapter,true);
			Debug.Log("Current Chapter is: " + currActiveChapter);
			int currLevelInChapter = UserData.Instance.GetService().Level - GameConfig.ChapterStartLevels[currActiveChapter];//level index
			// Scrolls so the current level comes into view: chapter index 2 with level index 3 in
			// it gives 171·2 + 4.5·108 − 640 = 188.
			chapterContainer.localPosition = new Vector3(chapterContainer.localPosition.x,ChapterItemHeight*currActiveChapter+(currLevelInChapter+1.5f)*LevelItemHeight-640f,chapterContainer.localPosition.z);

			Debug.Log(viewport.transform.position);
			Debug.Log(viewport.transform.localPosition);
			if(GlobalVariables.Wintype=="Chapter"){
				PlayChapterFinishAnime();
			}
			
		}

		void ShowChapterTutorial(){
			for(int i=0; i<chapterSelectorList.Length;i++){
				// Every image in every chapter stops receiving taps; then only the first level
				// item of the current chapter is re-enabled, leaving one tappable target for the
				// tutorial.
				var imgs = chapterSelectorList[i].GetComponentsInChildren<Image>();
				for(int m=0; m<imgs.Length;m++){
					imgs[m].raycastTarget =false;
				}
				if(i==UserData.Instance.GetService().Chapter-1){
					GameObject container = chapterSelectorList[i].transform.Find("LevelContainer").gameObject;
					for(int j=0;j<container.transform.childCount;j++){
						if(j==0){
							var imgs1 = container.transform.GetChild(j).GetComponentsInChildren<Image>();
							for(int n=0; n<imgs1.Length;n++){
								imgs1[n].raycastTarget = true;
							}
							
						}
					}
				}
			}
		}

		 void ShowTutorial(){
			// Marked finished and saved first, so the tutorial does not show again on later
			// visits.
			UserData.Instance.GetService().ChapterTutorialFinished = true;
			UserData.Instance.Save();
			ChapterSceneUIManager.Instance.ToggleBtnClicks(false);
			ShowChapterTutorial();
			TransMaskDlg.Instance.Disable();
			// Scrolling is frozen so the highlighted level stays under the tutorial overlay.
			transform.GetComponentInChildren<ScrollRect>().enabled = false;
			AddCurrentLevelBtnEffect();
			tute = Instantiate(Resources.Load("Prefabs/UI/Tutorials/TutorialChapter")) as GameObject;

		} 

		void PlayChapterFinishAnime(){
			// The mask is enabled for the badge animation and disabled again by
			// AddCurrentLevelBtnEffect, which runs either directly or from ShowTutorial.
			TransMaskDlg.Instance.Enable();
			PlayBadgeEmergeAnime();
			
		}

		void PlayBadgeEmergeAnime(){

			// Chapter − 2 is the index of the chapter before the current one, which is the chapter
			// just finished.
			GameObject chapter = chapterSelectorList[UserData.Instance.GetService().Chapter-2];
			GameObject badge = chapter.transform.Find("Badge").gameObject;
			badge.transform.localScale = Vector3.zero;
			
			Hashtable data = new Hashtable();
			// The badge animation ends in ShowTutorial the first time the player reaches chapter 2
			// with the tutorial unfinished, and in AddCurrentLevelBtnEffect otherwise; iTween
			// calls these by name on this object.
			if(!UserData.Instance.GetService().ChapterTutorialFinished && UserData.Instance.GetService().Chapter==2){
				data.Add("oncompletetarget", gameObject);
				data.Add("oncomplete", "ShowTutorial");
			}
			else{
				data.Add("oncompletetarget", gameObject);
				data.Add("oncomplete", "AddCurrentLevelBtnEffect");
			}

			data.Add("scale", new Vector3(1f,1f,1f));
			data.Add("delay",0.4f);
			data.Add("time",0.8f);
			data.Add("easeType",iTween.EaseType.easeOutBack);
			// The badge grows from scale 0 to 1 after a 0.4 s delay, over 0.8 s, overshooting
			// slightly with easeOutBack.
			iTween.ScaleTo(badge,data);
			AudioManager.Instance.PlayAudioEffect("daily_discount");
		}

		void AddCurrentLevelBtnEffect(){
			TransMaskDlg.Instance.Disable();

			GameObject chapter = chapterSelectorList[UserData.Instance.GetService().Chapter-1];
			GameObject container = chapter.transform.Find("LevelContainer").gameObject;
			// Needs the current chapter's levels to be built already, since it takes the first
			// level item.
			GameObject child = container.transform.GetChild(0).gameObject;
			

			// InitLevels names both a level item and its BtnEnter child with the level number, so
			// finding the child by its parent's name reaches BtnEnter.
			GameObject levelitem = child.transform.Find(child.name).gameObject;
			
			Hashtable data = new Hashtable();
			data.Add("scale", new Vector3(1.08f,1.08f,1f));
			data.Add("time",0.8f);
			data.Add("easeType",iTween.EaseType.easeInOutQuad);
			// Ping-pong looping pulses the button between normal size and 1.08 with no end.
			data.Add("loopType",iTween.LoopType.pingPong);
			iTween.ScaleTo(levelitem,data);

		}

		//chapter button clicked, show or hide levels
		public void ChapterBtnClicked(int chapter, bool backFromGameScene){
			AudioManager.Instance.PlayAudioEffect("button_click");
			
			Debug.Log("click chapter "+chapter);
			Debug.Log("UserData.Instance.GetService().Chapter "+UserData.Instance.GetService().Chapter);
			
			// The chapter argument is 0-based and the user Chapter 1-based: with user Chapter 3,
			// indices 0–2 open and index 3 shows the locked tip.
			if(UserData.Instance.GetService().Chapter <chapter+1){
				TopCanvasManager.Instance.ShowTip(Constants.TipChapterLocked);
				return;
			}


			GameObject viewport = GameObject.FindGameObjectWithTag("ChapterViewPort");
			RectTransform chapterContainer = viewport.GetComponent<RectTransform>();
			
			//dismiss last open chapter
			if(currChapter!=-1){
				int currLevelsNum = GameConfig.GetLevelsNum(currChapter);
				GameObject go = chapterSelectorList[currChapter];
				GameObject container = go.transform.Find("LevelContainer").gameObject;
				
				StretchChapterItem(go,currLevelsNum,true);
				MoveLevels(container,currLevelsNum,true);

				chapterContainer.sizeDelta = new Vector2(chapterContainer.sizeDelta.x,chapterContainer.sizeDelta.y-currBonusHeight);
				currBonusHeight=0;
			}

			
			//open current chapter
			if(chapter!=currChapter){

				int levelsNum = GameConfig.GetLevelsNum(chapter);
				GameObject	go = chapterSelectorList[chapter];
				GameObject container = go.transform.Find("LevelContainer").gameObject;
				
				// Extra height for n levels with spacing above, between and below them: 10 levels
				// give 10·108 + 11·8 = 1168.
				currBonusHeight = levelsNum* LevelItemHeight + (levelsNum+1)*LevelItemSpacing;
				chapterContainer.sizeDelta = new Vector2(chapterContainer.sizeDelta.x,chapterContainer.sizeDelta.y+currBonusHeight);
				currChapter = chapter;
				go = chapterSelectorList[chapter];
				container = go.transform.Find("LevelContainer").gameObject;

				// Stored 1-based in UserData, matching the user Chapter.
				UserData.Instance.GetService().CurrentChapter=chapter+1;

				// Levels are built once per chapter and reused; later openings only animate.
				if(container.transform.childCount>0){//already open before
					MoveLevels(container,levelsNum,false);
					StretchChapterItem(go,levelsNum,false);
				}
				else{//first open , generate levels 
					
					InitLevels(chapter,backFromGameScene);
				}
				
			}
			else{
				currChapter =-1;
			}

		}
		
		public void InitLevels(int chapter,bool backFromGameScene){
			int levelsNum = GameConfig.GetLevelsNum(chapter);
			GameObject go = chapterSelectorList[chapter];
			GameObject container = go.transform.Find("LevelContainer").gameObject;
			
			RectTransform containerRt = container.GetComponent<RectTransform>();
			containerRt.sizeDelta = new Vector2(LevelItemWidth,LevelItemHeight*levelsNum);
			// The container starts at 108n − 171 (909 for 10 levels); MoveLevels then slides it to
			// −171, just below the 171-unit chapter header.
			container.transform.localPosition = new Vector3(0,LevelItemHeight*levelsNum-ChapterItemHeight,0);
			
			for(int i=0; i<levelsNum;i++){
				int level = i+GameConfig.ChapterStartLevels[chapter];
				GameObject levelItem;
				// Levels past the reached Level are disabled, the reached level is playable but
				// unsolved, and earlier levels show as solved with a replay icon.
				if(level>UserData.Instance.GetService().Level){
					levelItem= Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectLevelDisabled"));
				}
				else if(level == UserData.Instance.GetService().Level){
					levelItem= Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectLevel"));
					levelItem.transform.Find("Solved").gameObject.SetActive(false);
				}
				else{
					levelItem= Instantiate(Resources.Load<GameObject>("Prefabs/UI/Widgets/SelectLevel"));
					levelItem.transform.Find("Solved").gameObject.SetActive(true);

					Image btnEnterImg = levelItem.transform.Find("BtnEnter").gameObject.GetComponent<Image>();
					btnEnterImg.sprite =  Resources.Load<Sprite>("Textures/ButtonIcons/BtnReplay");
				}
				levelItem.transform.SetParent(container.transform,false);
				levelItem.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Level " +level;
				//add listener to button
				Button btn = levelItem.GetComponent<Button>();
				btn.transform.name = level.ToString();
				btn.onClick.AddListener(()=>{
					LevelBtnClicked(int.Parse(btn.transform.name));
				});
				// Both listeners capture the same btn variable, which ends up pointing at
				// BtnEnter, so at click time both read BtnEnter's name; since the item and
				// BtnEnter share the level number, either click opens that level.
				btn = levelItem.transform.Find("BtnEnter").gameObject.GetComponent<Button>();
				btn.transform.name = level.ToString();
				btn.onClick.AddListener(()=>{
					LevelBtnClicked(int.Parse(btn.transform.name));
				});
			}
			if(!backFromGameScene){
				MoveLevels(container,levelsNum,false);
				StretchChapterItem(go,levelsNum,false);
			}else{
				// Coming back from GameScene, the chapter is set straight to its open height
				// (header plus the currBonusHeight formula) and the container is placed at −171,
				// with no tween.
				chapterSelectorList[currChapter].GetComponent<RectTransform>().sizeDelta =new Vector2(ChapterItemWidth,ChapterItemHeight+levelsNum*LevelItemHeight+(levelsNum+1)*LevelItemSpacing);
				container.transform.localPosition = new Vector3(0,-ChapterItemHeight,0);
			}
		}

		void StretchChapterItem(GameObject go,int levelNum, bool isShrink){
			
			float oldY = go.GetComponent<RectTransform>().sizeDelta.y;
			float newY;
			if(isShrink){
				// Shrinking must run before currBonusHeight is cleared, and growing after it is
				// set, because the change is read from that field.
				newY = oldY-currBonusHeight;
			}else{
				newY = oldY+currBonusHeight;
			}
			Hashtable data = new Hashtable();
			data.Add("from",oldY);
			data.Add("to",newY);
			data.Add("ontarget",go);
			// iTween sends Stretch with each interpolated height, and StretchItem.Stretch applies
			// it as the widget's height.
			data.Add("onupdate","Stretch");
			data.Add("speed",LevelItemSpeed);
			data.Add("easeType",iTween.EaseType.linear);
			
			iTween.ValueTo(go,data);
		}
		
		void MoveLevels(GameObject go,int levelNum,bool isShrink){
			float newY;
			if(isShrink){
				// Closed position for 10 levels is 1080 − 171 + 88 = 997; the open position is
				// −171, just below the header.
				newY = LevelItemHeight*levelNum-ChapterItemHeight+LevelItemSpacing*(levelNum+1);
			}else{
				newY = -ChapterItemHeight;
			}

			Hashtable data = new Hashtable();
			data.Add("y",newY);
			data.Add("isLocal",true);
			data.Add("easeType",iTween.EaseType.linear);
			data.Add("speed",LevelItemSpeed);
			iTween.MoveTo(go,data);

		}
		
		
		

		public void ReturnBtnClicked(){
			AudioManager.Instance.PlayAudioEffect("button_click");
			GameObject transition = GameObject.FindGameObjectWithTag("Transition");
			transition.GetComponent<Transition>().PlayFadeOutAnim();
			Timer.Schedule(this,0.6f,()=>{
				// This Return goes to GameScene, while the UI manager's Return goes to the stored
				// source scene.
				SceneManager.LoadScene("GameScene");
			});
		}
			
	}
}
