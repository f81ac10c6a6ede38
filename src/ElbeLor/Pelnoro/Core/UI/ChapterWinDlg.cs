/*
 * Shows the chapter-complete reward, pays out the chapter coin bonus and moves on once the
 * coin-flight event arrives. The next, close and share buttons set whether play continues to the
 * next level or returns to the chapter scene, then lock all three buttons. Events from
 * EventManager drive the rest. CoinFlyComplete runs that choice after a 0.4s delay. A successful
 * share pays 1.5 times the bonus, and a failed share unlocks the buttons again.
 */
using UnityEngine;
using UnityEngine.UI;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core.UI {
	public class ChapterWinDlg : Dialog {
    public Image slider;
    public Canvas canvas;
    public GameObject rewardCoin;
    public GameObject bgLight;
    public Text title;

    public Text themeText;

    public GameObject normalCoin;
    public GameObject shareCoin;
    private UnityEngine.Events.UnityAction coinFly;
    private UnityEngine.Events.UnityAction shareLinkSucc;
    private UnityEngine.Events.UnityAction shareLinkFail;
    public GameObject ok;
    public GameObject close;
    public GameObject share;

    public Text bonusCoin;
    public Text rewardText;

    /// <summary>
    /// Chooses what CoinFlyEnd does once the coins land: NextLevel = 1, Close = 2.
    /// </summary>
    private enum  ProcessType {
      NextLevel = 1,
      Close
    };
    private ProcessType processType;

    private static ChapterWinDlg instance;

    public ChapterWinDlg() {
    }

    public static ChapterWinDlg Instance {
      get { return instance; }
    }

    protected override void Awake() {
      base.Awake();
      processType = ProcessType.NextLevel;
      instance = this;
      // The delegates are stored in fields so OnDestroy can unsubscribe the same instances it
      // subscribed.
      coinFly = new UnityEngine.Events.UnityAction(CoinFlyEnd);
      shareLinkFail = new UnityEngine.Events.UnityAction(ShareLinkFail);
      shareLinkSucc = new UnityEngine.Events.UnityAction(ShareLinkSucc);
      EventManager.Instance.StartListening(Constants.CoinFlyComplete, coinFly);
      EventManager.Instance.StartListening(Constants.ShareLinkFailed, shareLinkFail);
      EventManager.Instance.StartListening(Constants.ShareLinkSuccess, shareLinkSucc);

      Functions.Instance.LoopRotate(bgLight, 24f);
    }

    void OnDestroy() {
      EventManager.Instance.StopListening(Constants.CoinFlyComplete, coinFly);
      EventManager.Instance.StopListening(Constants.ShareLinkFailed, shareLinkFail);
      EventManager.Instance.StopListening(Constants.ShareLinkSuccess, shareLinkSucc);
    }

    private void CoinFlyEnd() {
      // CoinFlyComplete can be raised while this dialog is hidden. The check ignores those events.
      if (this.gameObject.activeSelf) {
        Timer.Schedule(this, 0.4f, delegate () {
          if (processType == ProcessType.NextLevel) {
            GameLogic.Instance.NextLevel();
          } else if (processType == ProcessType.Close) {
            // Clearing the saved-progress flag before switching scenes makes a return through
            // Close start without saved progress.
            UserData.Instance.GetService().HasSavedProgress = false;
            SceneSwitch.Instance.SwitchToChapterScene("GameScene");
          }
        });
      }
    }

    public void ShowGiveBonus() {
      Debug.Log("give chapter bonus");
      // Chapter rewards are indexed from Chapter - 2; for example, Chapter 3 uses
      // ChapterRewards[1].
      int reward = GameConfig.ChapterRewards[UserData.Instance.GetService().Chapter - 2];

      TopCanvasManager.Instance.ShowRewardCoin (normalCoin.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position,
                                                0.0f, reward, 3);
    }

    public override void Show() {
      Debug.Log("show chapter win dlg");
      gameObject.SetActive(true);
      slider.SetNativeSize();
      slider.fillAmount = 1.0f;
      // The theme is indexed by CurrentChapter while the reward uses Chapter, both offset by 2.
      themeText.text = GameConfig.ChapterThemes[UserData.Instance.GetService().CurrentChapter - 2];
      int reward = GameConfig.ChapterRewards[UserData.Instance.GetService().Chapter - 2];
      rewardText.text = string.Empty + reward;
    }


    public void BtnNextClicked() {
      Debug.Log("BtnNextClicked");
      processType = ProcessType.NextLevel;

      ShowGiveBonus();
      ToggleBtnClick(false);
    }

    public void BtnShareClicked() {
      Debug.Log("BtnShareClicked");
      // Sharing still leads to the next level once the share reward's coin flight completes.
      processType = ProcessType.NextLevel;
			FacebookUtilities.Instance.ShareLink();
			ToggleBtnClick(false);
    }

    public void BtnCloseClicked() {
      Debug.Log("BtnCloseClicked");
      processType = ProcessType.Close;
      ShowGiveBonus();
      ToggleBtnClick (false);
    }

    /// <summary>
    /// Buttons are locked after a choice so repeated taps cannot start more payouts before the flow
    /// finishes.
    /// </summary>
    public void ToggleBtnClick(bool isEnable) {
      ok.GetComponent<Image>().raycastTarget = isEnable;
      close.GetComponent<Image>().raycastTarget = isEnable;
      share.GetComponent<Image>().raycastTarget = isEnable;
    }

    void ShareLinkSucc() {
      if (this.gameObject.activeSelf) {
        // The share reward is 1.5 times the chapter reward, truncated; for example, 25 gives 37.
        int reward = (int)(GameConfig.ChapterRewards[UserData.Instance.GetService ().Chapter - 2] * 1.5f);
        Functions.Instance.UmengAnalysis("ShareChapterWin");
        TopCanvasManager.Instance.ShowRewardCoin(shareCoin.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position,
                                             0.0f, reward, 3);
      }
    }

    void ShareLinkFail() {
      // The buttons are unlocked so the player can still pick next or close after a failed share.
      ToggleBtnClick(true);
    }

    void Update () {
      
    }
  }
}
