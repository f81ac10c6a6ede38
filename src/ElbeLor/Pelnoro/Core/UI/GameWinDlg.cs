/*
 * Runs the win dialog for both a cleared level and a cleared chapter; GlobalVariables.Wintype
 * equal to "Chapter" picks the chapter flow. Show calls ShowChapterClear or ShowLevelClear, which
 * set the target progress and then call base.Show. OnEnable sets up the reward and share UI,
 * subscribes to the coin and share events for chapter wins, and starts the intro animations.
 * Update then animates the slider toward progress once a timer sets Animated. In the chapter flow,
 * Next or Share sets ChapterNextClicked, and the later CoinFlyComplete event sends CoinFlyEnd on
 * to the chapter scene or to PassCurrentGame.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI {
public class GameWinDlg : Dialog
{
	private int numLevels;
	private bool isLastLevel;
	private int subWorld;
	private int level;
	private static GameWinDlg instance = null;

	public static GameWinDlg Instance {
		get => instance;
	}

	public GameObject Title;
	public GameObject Panel;
	public GameObject Buttons;
	public GameObject BtnNext;
	public GameObject BtnShare;
	public GameObject ProgressBar;
	public GameObject ChapterReward;
	public Text ChapterRewardNum;
	public GameObject ShareReward;
	public Text ShareRewardNum;
	public Image slider;
	public Text progressLabel;
	public GameObject bgLight;
	/// <summary>
	/// Target fill for the slider, from 0 to 1; Update moves fillAmount up toward it.
	/// </summary>
	public float progress;
	/// <summary>
	/// Keeps Update from filling the slider until the progress fade-in delay has passed.
	/// </summary>
	private bool Animated;
	private bool AnimePlayed;
	/// <summary>
	/// CoinFlyEnd leaves the dialog only when this is true, so coin events that come before a Next
	/// or Share click are ignored.
	/// </summary>
	private bool ChapterNextClicked;
	/// <summary>
	/// The delegates are kept in fields so the same instances go to StartListening in OnEnable and
	/// StopListening in OnDisable.
	/// </summary>
	private UnityAction coinFly;
	private UnityAction shareLinkSucc;
	private UnityAction shareLinkFail;

	[Header("动效参数")]
	public float TitleMoveTime;
	public float TitleMoveDelay;
	public float ProgressFadeInTime;
	public float ProgressFadeInDelay;
	public float ButtonFadeInTime;
	public float ButtonFadeInDelay;

	protected override void Awake()
	{
		base.Awake();
		instance = this;

		coinFly = new UnityAction(CoinFlyEnd);
		shareLinkFail = new UnityAction(ShareLinkFail);
		shareLinkSucc = new UnityAction(ShareLinkSucc);

		// The background light's rotation is started once here, not on each enable.
		Functions.Instance.LoopRotate(bgLight, 24);
	}

	/// <summary>
	/// Each enable turns the buttons back on, clears both flags, and blocks input with the mask for
	/// 0.5 seconds.
	/// </summary>
	private void OnEnable(){
		ToggleBtnClick(true);
		Animated = false;
        ChapterNextClicked = false;
		TransMaskDlg.Instance.Enable();
		UserData.Instance.Save();
		Timer.Schedule(this, 0.5f, ()=>{
			TransMaskDlg.Instance.Disable();
		});

		if(GlobalVariables.Wintype == "Chapter")
		{
			if(FacebookUtilities.Instance != null && FacebookUtilities.Instance.CheckFacebookLogin())
			{
				ChapterReward.SetActive(true);
				BtnShare.SetActive(true);

				BtnNext.transform.localScale = new Vector3(1f, 1f, 1f);
				ChapterReward.transform.localScale = new Vector3(1f, 1f, 1f);

				Text shareRewardNum = ShareReward.GetComponentInChildren<Text>();
				// The share reward is the chapter reward times 1.5, cast to int. A reward of 40
				// shows +60, and 25 shows +37. The same chapter index expression appears in
				// ShowChapterClear, ShowGiveBonus and ShareLinkSucc, so all four agree on the
				// amount.
				shareRewardNum.text = "+" + ((int)(GameConfig.ChapterRewards[LevelManager.Instance.GetChapter(UserData.Instance.GetService().CurrentLevel - 1) - 1] * 1.5f));
			}
			else
			{
				ChapterReward.SetActive(true);
				ChapterReward.transform.localScale = new Vector3(1f, 1f, 1f);
				BtnNext.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
				BtnShare.SetActive(false);
			}

			// Listeners are added only for chapter wins, while OnDisable removes all three in
			// every case.
			EventManager.Instance.StartListening(Constants.CoinFlyComplete, coinFly);
			EventManager.Instance.StartListening(Constants.ShareLinkFailed, shareLinkFail);
			EventManager.Instance.StartListening(Constants.ShareLinkSuccess, shareLinkSucc);
		}
		else
		{
			BtnShare.SetActive(false);
			BtnNext.transform.localScale = new Vector3(1.1f,1.1f,1.1f);
			ChapterReward.SetActive(false);
		}

		PlayAnimes();
	}

	private void OnDisable(){
		EventManager.Instance.StopListening(Constants.CoinFlyComplete, coinFly);
		EventManager.Instance.StopListening(Constants.ShareLinkFailed, shareLinkFail);
		EventManager.Instance.StopListening(Constants.ShareLinkSuccess, shareLinkSucc);
	}
	
	protected override void Start()
	{
		base.Start();
	}

	private void PlayAnimes()
	{
		PlayTitleAnime();
		PlayProgressAnime();
		PlayButtonAnime();
		// Animated turns on when the progress fade-in starts, so the fill animation begins as the
		// bar appears.
		Timer.Schedule(this, ProgressFadeInDelay, ()=>{
			Animated = true;
		});
	}

	private void PlayTitleAnime()
	{
		// Each title child starts at local y 500 and drops to 0 with a bounce, starting i ×
		// TitleMoveDelay later than the one before it.
		float titleStartY = 500;
		for(int i = 0; i < Title.transform.childCount; i++)
		{
			GameObject txtObj = Title.transform.GetChild(i).gameObject;
			var x = txtObj.transform.localPosition.x;
			txtObj.transform.localPosition = new Vector3(x, titleStartY);
			txtObj.SetActive(true);
			txtObj.transform.DOLocalMoveY(0, TitleMoveTime, false).SetDelay(i * TitleMoveDelay).SetEase(Ease.OutBounce);
		}
	}

	private void PlayProgressAnime()
	{
		bgLight.GetComponent<Image>().color = new Color(1,1,1,0);
		bgLight.GetComponent<Image>().DOFade(1, ProgressFadeInTime).SetDelay(ProgressFadeInDelay);

		Image[] images = ProgressBar.GetComponentsInChildren<Image>();
		Text[] texts = ProgressBar.GetComponentsInChildren<Text>();

		for(int i = 0; i < images.Length; i ++)
		{
			images[i].color = new Color(1, 1, 1, 0);
			images[i].DOFade(1, ProgressFadeInTime).SetDelay(ProgressFadeInDelay);
		}

		for(int i = 0; i < texts.Length; i ++)
		{
			// Progress texts are set to a fixed brown with zero alpha and then fade to full alpha.
			Color color = new Color32(0x88, 0x35, 0x0d, 0xff);
			texts[i].color = new Color(color.r, color.g, color.b, 0);
			texts[i].DOFade(1, ProgressFadeInTime).SetDelay( ProgressFadeInDelay);
		}
	}

	private void PlayButtonAnime()
	{
		Image[] images = Buttons.GetComponentsInChildren<Image>();
		Text[] Texts = Buttons.GetComponentsInChildren<Text>();

		for(int i = 0; i < images.Length; i ++)
		{
			images[i].color = new Color(1, 1, 1, 0);
			images[i].DOFade(1, ButtonFadeInTime).SetDelay( ButtonFadeInDelay);
		}

		for(int i = 0; i < Texts.Length; i ++)
		{
			Color color = new Color(1,1,1,1);
			Texts[i].color = new Color(color.r, color.g, color.b, 0);
			Texts[i].DOFade(1, ButtonFadeInTime).SetDelay( ButtonFadeInDelay);
		}
	}

	public void BtnNextClicked()
	{
		// A level win goes straight to the next level. A chapter win first flies the bonus coins
		// and locks the buttons, and leaves only when CoinFlyEnd runs.
		if(GlobalVariables.Wintype == "Chapter")
		{
            ChapterNextClicked = true;
            ShowGiveBonus();
            ToggleBtnClick(false);
		}
		else
		{
			GameLogic.Instance.NextLevel();
		}
		TransMaskDlg.Instance.Enable();
	}

	public void BtnShareClicked()
	{
		UnityEngine.Debug.Log("BtnShareClicked");
        ChapterNextClicked = true;
        FacebookUtilities.Instance.ShareLink();
		TransMaskDlg.Instance.Enable();
		ToggleBtnClick(false);
	}

	/// <summary>
	/// Walks the chapters from 0 up to the given one, subtracting each chapter's level count from
	/// Level, until the remainder fits in the current chapter; it returns that remainder as the
	/// position inside the chapter. With counts 10 and 10, a Level of 14 and chapter 1, the
	/// remainder is 4 after chapter 0, fits in chapter 1, and 4 is returned. It returns 0 if Level
	/// goes beyond every chapter scanned.
	/// </summary>
	private int GetChapterLevel(int chapter)
	{
		UnityEngine.Debug.Log("get for chapter " + chapter);
    	int sum = UserData.Instance.GetService().Level;
    	for(int i = 0; i <= chapter; i ++)
    	{
    		if(sum - GameConfig.GetLevelsNum(i) <= 0)
    		{
    			return sum;
    		}
    		sum -= GameConfig.GetLevelsNum(i);
    	}

    	return 0;
	}

	public override void Show()
    {
		if(GlobalVariables.Wintype == "Chapter") {
			ShowChapterClear();
		} else {
			ShowLevelClear();
		}
    }

    private void ShowChapterClear()
    {
    	// Chapter clears put the panel canvas at sorting order 10, and ShowLevelClear turns that
    	// override off again.
    	Panel.GetComponent<Canvas>().overrideSorting = true;
		Panel.GetComponent<Canvas>().sortingOrder = 10;
		AudioManager.Instance.PlayAudioEffect("chapter_clear");
		ChapterReward.SetActive(true);
		int bonus = GameConfig.ChapterRewards[LevelManager.Instance.GetChapter(UserData.Instance.GetService().CurrentLevel - 1) - 1];
		ChapterRewardNum.text = "+" + bonus;

    	slider.SetNativeSize();
    	// A chapter clear always targets a full bar.
    	progress = 1;
    	base.Show();
    }

   	private void ShowLevelClear()
   	{
 		Panel.GetComponent<Canvas>().overrideSorting = false;
		AudioManager.Instance.PlayAudioEffect("level_clear");

		slider.SetNativeSize();
    	float p = 0;

    	if(GameLogic.Instance.firstTimePass)
    	{
			// p is the number of levels already finished in the chapter divided by the chapter
			// size. The fill starts one level below p, so Update animates a single step. With 20
			// levels and position 6, p is 0.25 and the fill starts at 0.2. Level 1 starts at 0.
			p = (float)(GetChapterLevel(UserData.Instance.GetService().Level) - 1) / GameConfig.GetLevelsNum(UserData.Instance.GetService().Chapter - 1);

			if( UserData.Instance.GetService().Level == 1){
				slider.fillAmount = 0;
			} else {
				slider.fillAmount = p - 1.0f / GameConfig.GetLevelsNum(UserData.Instance.GetService().Chapter - 1);
			}

    	}
    	else
    	{
    		UnityEngine.Debug.Log("not first time pass chapter " + LevelManager.Instance.GetChapter(UserData.Instance.GetService().CurrentLevel - 1));

    		// The level is clamped to TotalLevel so that GetChapter gets a valid level after the
    		// final one is cleared.
    		int targetLevel = UserData.Instance.GetService().CurrentLevel <= GameConfig.TotalLevel ? UserData.Instance.GetService().CurrentLevel : GameConfig.TotalLevel;
    		// If the saved chapter is past the replayed level's chapter, that chapter is complete
    		// and the bar shows 100%.
    		if(UserData.Instance.GetService().Chapter > LevelManager.Instance.GetChapter(targetLevel))
			{
				p = 1;
				slider.fillAmount = p;
				progressLabel.text = "100%";
			}
			else{


				int chapter = UserData.Instance.GetService().Chapter - 1;
	    		int totalNumber = GameConfig.GetLevelsNum(chapter);
	    		int currentNumber = LevelManager.Instance.GetChapterLevel(chapter);
				// Fill and progress are equal here, so Update adds no animation on a replay.
				p = (float)currentNumber / totalNumber;
				slider.fillAmount = p;
				progressLabel.text = Mathf.Floor(slider.fillAmount * 100) + "%";
			}
    	}

    	progress = p;
    	base.Show();
    }

	/// <summary>
	/// Each call adds 1% of progress, so about 100 calls fill the bar from 0 to the target. Once
	/// the fill reaches the target, CancelInvoke stops every pending Invoke on this component.
	/// </summary>
	public void FillSlider()
	{
		if(slider.fillAmount < progress)
		{
			slider.fillAmount += progress / 100.0f;
		}
		else
		{
			CancelInvoke();
		}
	}

	/// <summary>
	/// Turning off raycastTarget on both button images stops them from receiving clicks while coins
	/// or sharing are in progress.
	/// </summary>
	public void ToggleBtnClick(bool isEnable)
	{
		BtnNext.GetComponent<Image>().raycastTarget = isEnable;
		BtnShare.GetComponent<Image>().raycastTarget = isEnable;
	}

	public void ShowGiveBonus()
	{
        UnityEngine.Debug.Log("give chapter bonus");
		int bonus = GameConfig.ChapterRewards[LevelManager.Instance.GetChapter(UserData.Instance.GetService().CurrentLevel - 1) - 1];
        // Coins fly from the chapter reward icon to the current coin counter.
        TopCanvasManager.Instance.ShowRewardCoin(ChapterReward.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0f, bonus, 3);
    }

    private void CoinFlyEnd()
    {
    	// Ignores coin events when the dialog is inactive or before Next or Share has been
    	// clicked.
    	if(gameObject.activeSelf && ChapterNextClicked)
    	{
	      	Timer.Schedule(this, 0.4f, ()=>{
	      		if(GlobalVariables.Wintype == "Chapter") {
			        // A CurrentLevel past TotalLevel means the last level was cleared, so the game
			        // is passed; otherwise play returns to the chapter scene.
			        if(UserData.Instance.GetService().CurrentLevel > GameConfig.TotalLevel)
			        {
			          GameLogic.Instance.PassCurrentGame();
			        }else{
			          SceneSwitch.Instance.SwitchToChapterScene("GameScene");
			        }
				}
	      	});
    	}
      
    }

    private void ShareLinkSucc()
    {
    	// The share reward is paid only while this dialog is still active.
    	if(gameObject.activeSelf)
    	{
    		int bonus = (int)(GameConfig.ChapterRewards[LevelManager.Instance.GetChapter(UserData.Instance.GetService().CurrentLevel - 1) - 1] * 1.5f);
    		Functions.Instance.UmengAnalysis("ShareChapterWin");
	        TopCanvasManager.Instance.ShowRewardCoin(ShareReward.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0f, bonus, 3);
    	}
    }

    /// <summary>
    /// A failed share unlocks input so the player can choose again.
    /// </summary>
    private void ShareLinkFail()
    {
        TransMaskDlg.Instance.Disable();
    	ToggleBtnClick(true);
    }

    /// <summary>
    /// On resume, the mask is removed and the buttons are re-enabled whether or not a share
    /// callback arrived.
    /// </summary>
    private void OnApplicationPause(bool pause)
	{
        if(!pause)
        {
			TransMaskDlg.Instance.Disable();
	    	ToggleBtnClick(true);
		}
	}

    #region Animation

    void Update()
    {
    	// Moves the fill by 0.005 per frame, with the last step clamped so the fill lands exactly
    	// on progress. Going from 0.2 to 0.25 takes 10 frames. The label shows the floored
    	// percentage.
    	if(slider.fillAmount < progress && Animated){
    		float deltaP = 0.005f;
    		if(progress - slider.fillAmount < deltaP)
    		{
    			deltaP = progress - slider.fillAmount;
    		}
    		slider.fillAmount += (deltaP);
    		progressLabel.text = Mathf.Floor(slider.fillAmount * 100) + "%";
    	}
    }

    #endregion
}
}
