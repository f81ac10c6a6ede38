/*
 * Runs the main menu canvas. It shows and animates the menu, keeps the coin, login, spin, inbox
 * and achievement indicators in step with user data, and sends button taps to dialogs or scene
 * loads. Awake registers the singleton and leaves the canvas inactive. ShowUI activates it, which
 * runs OnEnable: that subscribes to data-change events, queues the start-up dialogs and starts the
 * sale countdown. Every scene change fades out and loads after 0.6 seconds, and the Play and
 * DailyChallenge images stay unclickable until ShowUI runs again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using ElbeLor.Pelnoro.Conf;
using System;


namespace ElbeLor.Pelnoro.Core.UI

{
    public class MainSceneUIManager : MonoBehaviour
    {
        public GameObject BottomButtons;
        public GameObject VerticalButtons;
        public GameObject BtnPlay;
        public GameObject BtnFacebook;
        public GameObject BtnFriend;
        public GameObject BtnDaily;
        public GameObject BtnSuperSale;
        public GameObject BtnInbox;
        public GameObject BtnAchievement;

        public GameObject TestLevelBtn;

        /// <summary>
        /// Shows the sale countdown as HH:MM:SS and is rewritten once a second by UpdateSuperSale.
        /// </summary>
        public Text remainTm;
        /// <summary>
        /// This field and calenDay are filled by GetCalenderTextUpdate each time ShowUI runs.
        /// </summary>
        public Text calenMonth;
        public Text calenDay;

        [HideInInspector]
        private UnityEngine.Events.UnityAction eventListener;

        /// <summary>
        /// Assigned in Awake, so it is null until an instance has awoken, and the most recently
        /// awoken instance replaces any earlier one.
        /// </summary>
        private static MainSceneUIManager instance;


        /// <summary>
        /// May be left unassigned; ShowHideSpin checks it for null before touching it.
        /// </summary>
        public Button spin;
        public Image coinImage;
        public Text coin;

        public static MainSceneUIManager Instance
        {
            get
            { 
               return instance;
            }
        }

        void Awake()
        {
            // Both subscribed events route to UpdateUI through this delegate.
            eventListener = new UnityEngine.Events.UnityAction(UpdateUI);
            instance = this;
            // Reparents the canvas under the scene object named "UI" and resets scale and position
            // so it sits at that parent's origin. The canvas is then deactivated, and ShowUI's
            // SetActive(true) is what later triggers OnEnable.
            gameObject.transform.SetParent(GameObject.Find("UI").transform);
            gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
            gameObject.SetActive(false);
        }


        void OnEnable()
        {
            EventManager.Instance.StartListening(Constants.FacebookStatusChanged, eventListener);
            EventManager.Instance.StartListening(Constants.UserDataChanged, eventListener);
            // Hidden first so the button only reappears if ShowSuperSale finds a running sale.
            BtnSuperSale.SetActive(false);
            UpdateUI();
            CheckMessages();

            // Queued first, as each of them opens the next queued dialog when done: the update
            // prompt once a day while the server has a newer version, the update reward once.
            if (GlobalVariables.ShowUpdate && !UserData.Instance.GetService().UpdateDlgDisplayed)
            {
                UserData.Instance.GetService().UpdateDlgDisplayed = true;
                GlobalVariables.DialogOpenList.Enqueue("UpdateDlg");
            }
            if (UserData.Instance.GetService().PreviousVersion < GeneralConfig.Version)
            {
                UserData.Instance.GetService().PreviousVersion = GeneralConfig.Version;
                GlobalVariables.DialogOpenList.Enqueue("RewardUpdateDlg");
            }

            int leaveDay = TimeManager.GetLeaveDay();

            GlobalVariables.RewardRecallDay = NotificationManager.GetNotificationRewardDay(leaveDay);

            // RewardRecallReceived is set before queueing, so the welcome-back dialog is queued at
            // most once while that flag stays true, however often the menu is re-enabled.
            if (GlobalVariables.RewardRecallDay > 0 && !GlobalVariables.RewardRecallReceived)
			{
                GlobalVariables.RewardRecallReceived = true;
                GlobalVariables.DialogOpenList.Enqueue("WelcomeBackDlg");
            }


			// The level must be strictly above the start level stored at index MinimumLevelOfSpin.
			// ShowHideSpin uses the same test to show the spin button.
			if (!UserData.Instance.GetService().Spinned && UserData.Instance.GetService().Level > GameConfig.StartLevels[GameConfig.MinimumLevelOfSpin])
			{
                GlobalVariables.DialogOpenList.Enqueue("DailySpinDlg");
            }

            ShowSuperSale();

            foreach (string dialog in GlobalVariables.DialogOpenList)
            {
                Debug.Log("Show Dialog " + dialog);
            }
            // Only the head of the queue is dequeued here, after 0.5 seconds; any later names stay
            // in DialogOpenList. ShowSuperSale schedules its own dialog at 0.6 seconds, just after
            // this one.
            if (GlobalVariables.DialogOpenList.Count > 0)
            {
                Timer.Schedule(this, 0.5f, () =>
                {
                    DialogManager.Instance.ShowDialog(GlobalVariables.DialogOpenList.Dequeue());
                });
            }
        }

        void OnDisable()
        {
            EventManager.Instance.StopListening(Constants.FacebookStatusChanged, eventListener);
            EventManager.Instance.StopListening(Constants.UserDataChanged, eventListener);
        }

        // Use this for initialization
        void Start()
        {
            // Runs once, on the first activation, so the tween targets are initialised before
            // ShowUI animates them.
            iTween.Init(BtnPlay);
            iTween.Init(VerticalButtons);
            iTween.Init(BottomButtons);
            if (TestConfig.Instance.TestLevel)
            {
                TestLevelBtn.SetActive(true);
            }
            else
            {
                TestLevelBtn.SetActive(false);
            }
        }

        /// <summary>
        /// Returns true only when it schedules the sale dialog. It first advances the sale and
        /// cooldown cycle through SuperSaleManager.UpdateSuperSale, then shows the button and
        /// starts a once-a-second refresh whenever a sale is running. Below the level gate nothing
        /// is touched and the result is false.
        /// </summary>
        public bool ShowSuperSale()
        {
            if (UserData.Instance.GetService().Level > GameConfig.StartLevels[GameConfig.SuperSaleStartLevel])
            {
                SuperSaleManager.UpdateSuperSale();
                bool showSaleFlag = SuperSaleManager.IsShowSuperSale();
                if (showSaleFlag)
                {
                    BtnSuperSale.SetActive(true);
                    // The method is found by its string name, so renaming UpdateSuperSale silently
                    // stops the countdown.
                    InvokeRepeating("UpdateSuperSale", 0.2f, 1);
                    // The dialog pops automatically only if the player has already used today's
                    // spin or did not come from LogoScene. SuperSaleDisplayed then suppresses any
                    // repeat.
                    if (UserData.Instance.GetService().Spinned || GlobalVariables.fromScene != "LogoScene")
                    {
                        if (!GlobalVariables.SuperSaleDisplayed)
                        {
                            Timer.Schedule(this, 0.6f, () =>
                            {
                                DialogManager.Instance.ShowDialog("SuperSaleDlg");
                            });
                            return true;
                        }
                    }

                }
                else
                {
                    BtnSuperSale.SetActive(false);
                }
            }
            return false;
        }

        void UpdateSuperSale()
        {
            if (SuperSaleManager.IsShowSuperSale())
            {
                BtnSuperSale.SetActive(true);

            }
            else
            {
                BtnSuperSale.SetActive(false);
                // CancelInvoke with no argument stops every pending Invoke on this behaviour, not
                // just this repeat.
                CancelInvoke();
            }
            DateTime startDt = new DateTime(UserData.Instance.GetService().SaleStartTimeStamp);
            // Remaining ticks equal the sale start plus SuperSaleTime seconds, minus now. Once
            // this is zero or negative the label keeps its last value.
            long remainingTicks = startDt.AddSeconds(SuperSaleConfig.SuperSaleTime).Ticks - DateTime.Now.Ticks;
            if (remainingTicks > 0)
            {
                // The remaining ticks are read as a time of day for formatting. For example, 3725
                // seconds left gives Hour 1, Minute 2, Second 5, so the label shows 01:02:05.
                DateTime remainingTime = new DateTime(remainingTicks);
                remainTm.text = string.Format("{0:D2}", remainingTime.Hour) + ":" + string.Format("{0:D2}", remainingTime.Minute) + ":" + string.Format("{0:D2}", remainingTime.Second);
            }
            
        }


        public void UpdateCamera()
        {
            // Binds the canvas to the current main camera and puts it on the "UI" sorting layer at
            // the base order, so it draws in the right layer after a camera change.
            GetComponent<Canvas>().worldCamera = Camera.main;
            GetComponent<Canvas>().sortingLayerName = "UI";
            GetComponent<Canvas>().sortingOrder = UIConfig.BaseUISortingOrder;
        }

        void UpdateFacebookBtns()
        {
            // Exactly one of the two buttons is visible: login while logged out, friends while
            // logged in.
            if (FacebookUtilities.Instance.CheckFacebookLogin())
            {

                BtnFacebook.SetActive(false);
                BtnFriend.SetActive(true);
            }
            else
            {
                BtnFacebook.SetActive(true);
                BtnFriend.SetActive(false);

            }
        }

        public void ShowUI()
        {
            // Activating here fires OnEnable, so events, dialogs and the sale timer are set up
            // each time the menu is shown.
            gameObject.SetActive(true);
            // The mask stays on until the vertical buttons finish scaling, when DisableTransMask
            // turns it off.
            TransMaskDlg.Instance.Enable();
			Hashtable playT=new Hashtable();
			playT.Add("amount",new Vector3(0.15f,0.15f,0.15f));
			playT.Add("time",2.0f);
			playT.Add("easeType",iTween.EaseType.easeOutBack);
			// After a 5-second delay the Play button punches by 0.15 on each axis over 2 seconds,
			// and the punch repeats in a loop.
			playT.Add("loopType",iTween.LoopType.loop);
			playT.Add("delay",5.0f);
			iTween.PunchScale(BtnPlay,playT);
			// The buttons start at zero scale and grow to full size in 0.5 seconds. iTween calls
			// DisableTransMask by name when the tween completes.
			VerticalButtons.transform.localScale = Vector3.zero;
			Hashtable vb=new Hashtable();
			vb.Add("scale", new Vector3 (1.0f, 1.0f, 1.0f));
			vb.Add("time",0.5f);
			vb.Add ("easeType", iTween.EaseType.easeOutBack);
			vb.Add ("oncompletetarget", this.gameObject);
			vb.Add ("oncomplete", "DisableTransMask");
			iTween.ScaleTo(VerticalButtons,vb);
            // With a banner, the bottom bar is placed straight at the banner height. Without one,
            // it is dropped to world y -10 and slid back up to its saved position in 0.4 seconds.
            if (GlobalVariables.BannerActive)
            {
                AdjustUIForBannerAd();
            }
            else
            {
                Vector3 position = BottomButtons.transform.position;
                BottomButtons.transform.position = new Vector3(0, -10, 0);
                BottomButtons.SetActive(true);
				Hashtable bb=new Hashtable();
				bb.Add("position",position);
				bb.Add("time",0.4f);
				bb.Add("easeType",iTween.EaseType.easeOutBack);
				bb.Add("oncompletetarget",this.gameObject);
				// BottomAnimDone is called by name and re-applies the banner height if a banner
				// became active while the slide was running.
				bb.Add("oncomplete","BottomAnimDone");
				iTween.MoveTo(BottomButtons,bb);

            }


            // Re-enables taps on the two buttons that the click handlers disable before a scene
            // load.
            gameObject.transform.Find("VerticalButtons").Find("Play").GetComponent<Image>().raycastTarget = true;
            gameObject.transform.Find("VerticalButtons").Find("DailyChallenge").GetComponent<Image>().raycastTarget = true;

            Functions.Instance.GetCalenderTextUpdate(calenMonth,calenDay);
            CheckAchievement();

        }
		public void BottomAnimDone()
		{
			if (GlobalVariables.BannerActive) {
				AdjustUIForBannerAd ();
			}
		}
		public void DisableTransMask()
		{
			TransMaskDlg.Instance.Disable();
		}

        /// <summary>
        /// Event handler for FacebookStatusChanged and UserDataChanged; it re-reads the coin count
        /// and button states from current data.
        /// </summary>
        public void UpdateUI()
        {
            coin.text = UserData.Instance.GetService().Coin.ToString();
            UpdateBtns();
        }

        void UpdateBtns()
        {
            UpdateFacebookBtns();
            ShowHideSpin();
            UpdateDailyChallengeBtn();
        }

        void UpdateDailyChallengeBtn()
        {
            // The daily button shows at or above the start level at index MinimumLevelOfDaily, a
            // non-strict test unlike the spin check.
            if (UserData.Instance.GetService().Level < GameConfig.StartLevels[GameConfig.MinimumLevelOfDaily])
            {

                BtnDaily.SetActive(false);
            }
            else
            {
                BtnDaily.SetActive(true);

            }
        }

        public void HideUI()
        {
            gameObject.SetActive(false);
        }

        public void PlayBtnClicked()
        {
            GlobalVariables.GameType = Constants.NormalGame;
            Debug.Log("play button clicked");
            Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();
            // The 0.6-second delay lets the fade-out play before GameScene loads; fromScene is set
            // just before loading so the next scene can read where the player came from.
            Timer.Schedule(this, 0.6f, () =>
            {
                GlobalVariables.fromScene = "MainScene";
				SceneManager.LoadScene("GameScene");
			});
            // Turning off raycasts blocks a second tap from scheduling another load during the
            // fade.
            gameObject.transform.Find("VerticalButtons").Find("Play").GetComponent<Image>().raycastTarget = false;
            gameObject.transform.Find("VerticalButtons").Find("DailyChallenge").GetComponent<Image>().raycastTarget = false;
            AudioManager.Instance.StopAllBackgroundMusic();
            AudioManager.Instance.PlayAudioEffect("game_start");
        }

        public void BtnDailyChallengeClicked()
        {
            Functions.Instance.UmengAnalysis("DailyChalangeBtnClick");
            // Once the first daily game is done, the tap opens DailyScene. Before that, the second
            // and third branches test exact opposite conditions, so one of them always runs: play
            // today's level, or report it complete.
            if (UserData.Instance.GetService().IfFirstDailyGameCompleted)
            {
                Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();
                Timer.Schedule(this, 0.6f, () =>
                {
                    GlobalVariables.fromScene = "MainScene";
                    SceneManager.LoadScene("DailyScene");
                });
            }
            else if (UserData.Instance.GetService().IfDailyCompleted == false && UserData.Instance.GetService().LastLoginMonth <= DateTime.Today.Month && UserData.Instance.GetService().MonthlyProgress.Contains(DateTime.Today.Day) == false)
            {
                string challengeLvFile = Functions.Instance.GetChallengeLevelFileName();
                LevelData lvData = LevelManager.Instance.ReadDailyData(challengeLvFile);
                // A null result means today's level file could not be read, so the update dialog
                // is shown and no scene loads.
                if (lvData == null)
                {
                    DialogManager.Instance.ShowDialog("UpdateDlg");
                    return;
                }
                else
                {
                    // Stores the answer count for GameScene, and fromScene is set to "DailyScene"
                    // so GameScene knows it is a daily level.
                    GlobalVariables.TotalAnswersInLevel = lvData.Answers.Length;
                    GlobalVariables.GameType = Constants.DailyChallenge;
                    Debug.Log("play button clicked");
                    Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();
                    Timer.Schedule(this, 0.6f, () =>
                    {
                        GlobalVariables.fromScene = "DailyScene";
                        SceneManager.LoadScene("GameScene");
                    });
                }
            }
            else if (UserData.Instance.GetService().IfDailyCompleted == true || UserData.Instance.GetService().LastLoginMonth > DateTime.Today.Month || UserData.Instance.GetService().MonthlyProgress.Contains(DateTime.Today.Day))
            {
                DialogManager.Instance.ShowDialog("DailyCompleteDlg");
                return;
            }

            // Runs only when a scene loads (the dialog branches return above), so both buttons stay
            // unclickable during the fade.
            gameObject.transform.Find("VerticalButtons").Find("Play").GetComponent<Image>().raycastTarget = false;
            gameObject.transform.Find("VerticalButtons").Find("DailyChallenge").GetComponent<Image>().raycastTarget = false;
        }

        public void BtnInboxClicked()
        {
            Debug.Log("BtnInboxClicked");
            DialogManager.Instance.ShowDialog("InboxDlg");

        }

        public void BtnSettingClicked()
        {
            Debug.Log("BtnSettingClicked");
            DialogManager.Instance.ShowDialog("MainSettingDlg");

        }
        public void BtnShopClicked()
        {
            Debug.Log("BtnShopClicked");
            DialogManager.Instance.ShowDialog("ShopDlg");
        }

        public void BtnAchievementClicked()
        {
            DialogManager.Instance.ShowDialog("AchievementDlg");
        }
        public void BtnFacebookClicked()
        {
            Debug.Log("FacebookButtonClicked.");
            FacebookUtilities.Instance.LoginWithFacebook();

        }

        public void BtnFriendsClicked()
        {
            // A logged-in player sees the friend list; otherwise the tap starts a login, whose
            // status change reaches UpdateUI through the subscribed event.
            bool checkResult = FacebookUtilities.Instance.CheckFacebookLogin();

            if (checkResult)
            {
                DialogManager.Instance.ShowDialog("FriendListDlg");
            }
            else
            {
                FacebookUtilities.Instance.LoginWithFacebook();

            }
        }
     
        public void AdjustUIForBannerAd()
        {
            float x = BottomButtons.transform.GetComponent<RectTransform>().localPosition.x;
            float z = BottomButtons.transform.GetComponent<RectTransform>().localPosition.z;
            // Only y changes, to a fixed local height 96 units above the one ResetUIForBannerAd
            // uses; x and z are kept.
            float y = -544;
            BottomButtons.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, y, z);
        }


        public void ResetUIForBannerAd()
        {
            float x = BottomButtons.transform.GetComponent<RectTransform>().localPosition.x;
            float z = BottomButtons.transform.GetComponent<RectTransform>().localPosition.z;
            float y = -640;
            BottomButtons.transform.GetComponent<RectTransform>().localPosition = new Vector3(x, y, z);
        }

        public void ShowHideSpin()
		{
			// The spin gate matches the one in OnEnable. A missing spin reference makes both
			// branches do nothing.
			if (!UserData.Instance.GetService ().Spinned && UserData.Instance.GetService ().Level > GameConfig.StartLevels [GameConfig.MinimumLevelOfSpin] && spin != null && spin.gameObject != null) 
			{
				spin.gameObject.SetActive (true);
			} 
			else if (spin != null)
			{
				spin.gameObject.SetActive (false);
			}


        }

        //when click spin on the main scene, to call the pop dialog.
        public void BtnSpinClicked()
        {
            DialogManager.Instance.ShowDialog("DailySpinDlg");
        }

        public void BtnCheckLevelClicked()
        {
            

        }

        public void BtnSuperSaleClicked()
        {
            DialogManager.Instance.ShowDialog("SuperSaleDlg");
        }



        /// <summary>
        /// Writes the given number straight to the label without reading UserData; the next
        /// UpdateUI overwrites it with the stored coin count.
        /// </summary>
        public void SetCoin(int num)
        {
            coin.text = num.ToString();
        }

        public void CheckAchievement()
        {
            int achievementChanged = AchievementManager.Instance.CheckAchievement();
            // The red dot appears whenever AchievementManager reports a count above zero.
            if (achievementChanged > 0)
            {
                BtnAchievement.transform.Find("RedPoint").gameObject.SetActive(true);
            }
            else
            {
                BtnAchievement.transform.Find("RedPoint").gameObject.SetActive(false);
            }
        }


        public void CheckMessages()
        {
            // When the player is not logged in, the inbox badge is left exactly as it was. When
            // logged in, its number is the size of the messages collection.
            if (FacebookUtilities.Instance!=null && FacebookUtilities.Instance.CheckFacebookLogin())
            {
                int unReadMessageCount = FacebookUtilities.Instance.messages.Count;
                if (unReadMessageCount > 0)
                {
                    BtnInbox.transform.Find("RedPoint").gameObject.SetActive(true);
                    BtnInbox.transform.Find("RedPoint").transform.Find("MessageNum").GetComponent<Text>().text = unReadMessageCount.ToString();
                }
                else
                {
                    BtnInbox.transform.Find("RedPoint").gameObject.SetActive(false);
                    BtnInbox.transform.Find("RedPoint").transform.Find("MessageNum").GetComponent<Text>().text = string.Empty;
                }

            }
        }
    }
}
