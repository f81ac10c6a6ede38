/*
 * Runs the in-game settings dialog. Show sets the sound and music icons from the UserData flags.
 * Each toggle flips its flag, mutes or unmutes the matching AudioManager channel, swaps the icon
 * and saves. OnEnable shows either the chapter button or the daily button depending on GameType.
 * The navigation buttons leave GameScene through SceneSwitch, or through a fade followed by a
 * delayed scene load.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;

namespace ElbeLor.Pelnoro.Core.UI {
public class GameSettingDlg : Dialog
{
	public GameObject musicBtn;
	public GameObject soundBtn;
	public GameObject howToPlayBtn;
	public GameObject dailyBtn;
	public GameObject chapterBtn;
	public GameObject homeBtn;
	public GameObject resumeBtn;

	/// <summary>
	/// Assigned in Awake and read through Instance.
	/// </summary>
	public static GameSettingDlg instance;

	public GameSettingDlg()
	{

	}

	public static GameSettingDlg Instance {
		get => instance;
	}

	protected override void Awake()
	{
		instance = this;
	}

	protected override void Start()
	{
		base.Start();
	}

	public override void Show()
	{
		base.Show();

		// Icons are refreshed on each Show so they match flags that may have changed elsewhere.
		if(UserData.Instance.GetService().SoundEnabled)
		{
			soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOn");
		}
		else
		{
			soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOff");
		}
		if(UserData.Instance.GetService().MusicEnabled)
		{
			musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOn");
		}
		else
		{
			musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOff");
		}
	}

	public void BtnChapterClicked()
	{
		GameObject transition = GameObject.FindGameObjectWithTag("Transition");
		transition.GetComponent<Transition>().PlayFadeOutAnim();
		// The scene load waits 0.6 seconds so the fade-out can play. Save runs right away, before
		// the delayed callback fires.
		Timer.Schedule(this, 0.6f, ()=>{
			ElbeLorAdManager.Instance.ShowInterstitial();
			// fromScene is set before LoadScene so the chapter scene can tell where it was entered
			// from.
			GlobalVariables.fromScene = "GameScene";
			SceneManager.LoadScene("ChapterScene");
		});
		UserData.Instance.Save();
	}

	public void BtnHomeClicked()
	{
		UnityEngine.Debug.Log("Home Btn Clicked");
		SceneSwitch.Instance.SwitchToMainScene("GameScene");
	}

	public void BtnDailyChallengeBonusClicked()
	{
		SceneSwitch.Instance.SwitchToDailyScene();
	}

	public void BtnResumClicked()
	{
		Close();
	}
	public void BtnCloseClicked()
	{
		Close();
	}

	public void BtnHowToPlayClicked()
	{
		// Hides this dialog before opening the how-to-play dialog.
		Hide();
		DialogManager.Instance.ShowDialog("HowToPlayDlg");
	}

	public void BtnSoundClicked()
	{
		// The flag, the mute state and the icon are changed together and then saved, so the choice
		// carries over to later sessions.
		if(UserData.Instance.GetService().SoundEnabled)
		{
			UserData.Instance.GetService().SoundEnabled = false;
			AudioManager.Instance.SetAudioEffectMute(true);
			soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOff");
		}
		else
		{
			soundBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnSoundOn");
			UserData.Instance.GetService().SoundEnabled = true;
			AudioManager.Instance.SetAudioEffectMute(false);
		}
		UserData.Instance.Save();
	}

	public void BtnShareClicked()
	{
        GameSceneUIManager.Instance.Share();
	}

	public void BtnMusicClicked()
	{
		if(UserData.Instance.GetService().MusicEnabled)
		{
			UserData.Instance.GetService().MusicEnabled = false;
			AudioManager.Instance.SetAudioMusicMute(true);
			musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOff");
		}
		else
		{
			musicBtn.GetComponent<Button>().GetComponent<Image>().sprite = Resources.Load<Sprite>("Textures/ButtonIcons/BtnMusicOn");
			UserData.Instance.GetService().MusicEnabled = true;
			AudioManager.Instance.SetAudioMusicMute(false);
		}
		UserData.Instance.Save();
	}

	private void OnEnable()
	{
		// NormalGame shows the chapter button; any other GameType shows the daily button instead.
		if(GlobalVariables.GameType == Constants.NormalGame)
		{
			chapterBtn.SetActive(true);
			dailyBtn.SetActive(false);

		}
		else
		{
			chapterBtn.SetActive(false);
			dailyBtn.SetActive(true);
		}
	}
}
}
