/*
 * The daily scene's canvas: the coins, the month's progress (days played, stars) and the buttons:
 * today's challenge while it is not done yet, and home. Like the other scene canvases it sits under
 * the persistent UI object and stays hidden outside its scene.
 */
using System;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    /// <summary>
    /// Drives the daily scene's canvas. Awake moves it under the object named UI, resets its scale
    /// and position and hides it, so it appears only through ShowUI, which fills in the coins and
    /// the month's progress. While the canvas is active it listens for CoinFlyComplete and
    /// refreshes the progress then. The play button loads today's challenge file into GameScene
    /// after a 0.6 s fade, or opens UpdateDlg when that file can't be read.
    /// </summary>
    public class DailySceneUIManager : MonoBehaviour
    {
        public Image coinImg;
        public Text coinLabel;
        public Text daysLabel;
        public Text starLabel;
        public GameObject btnPlay;
        public GameObject todayDone;

        private UnityAction coinFlown;

        private static DailySceneUIManager instance;

        public static DailySceneUIManager Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
            coinFlown = new UnityAction(UpdateProgress);
            gameObject.transform.SetParent(GameObject.Find("UI").transform);
            gameObject.transform.GetComponent<RectTransform>().localScale = new Vector3(1, 1, 1);
            gameObject.transform.GetComponent<RectTransform>().localPosition = new Vector3(0, 0, 1);
            gameObject.SetActive(false);
        }

        // A claimed tier takes its stars when its coins arrive.
        void OnEnable()
        {
            EventManager.Instance.StartListening(Constants.CoinFlyComplete, coinFlown);
        }

        void OnDisable()
        {
            EventManager.Instance.StopListening(Constants.CoinFlyComplete, coinFlown);
        }

        public void ShowUI()
        {
            gameObject.SetActive(true);
            coinLabel.text = UserData.Instance.GetService().Coin.ToString();
            UpdateProgress();
        }

        void UpdateProgress()
        {
            UserDataStruct data = UserData.Instance.GetService();
            // Today counts as done when MonthlyProgress holds today's day of the month; on the
            // 14th, a list containing 14 hides the play button and shows todayDone instead.
            bool done = data.MonthlyProgress.Contains(DateTime.Today.Day);
            // The label is the list's size over the days in this month, e.g. 5 entries in a 30-day
            // month show "5/30".
            daysLabel.text = data.MonthlyProgress.Count + "/" + DateTime.DaysInMonth(DateTime.Today.Year, DateTime.Today.Month);
            starLabel.text = data.BeanNum.ToString();
            btnPlay.SetActive(!done);
            todayDone.SetActive(done);
        }

        public void HideUI()
        {
            gameObject.SetActive(false);
        }

        public void UpdateCamera()
        {
            Functions.Instance.UpdateCamera(gameObject, "UI", UIConfig.BaseUISortingOrder);
        }

        // The same steps as the main menu's daily button.
        public void BtnPlayClicked()
        {
            LevelData lvData = LevelManager.Instance.ReadDailyData(Functions.Instance.GetChallengeLevelFileName());
            if (lvData == null)
            {
                DialogManager.Instance.ShowDialog("UpdateDlg");
                return;
            }
            // These globals outlive the scene load, so GameScene reads the answer count and game
            // type set here.
            GlobalVariables.TotalAnswersInLevel = lvData.Answers.Length;
            GlobalVariables.GameType = Constants.DailyChallenge;
            Transition.Instance.GetComponent<Transition>().PlayFadeOutAnim();
            // The scene loads only after 0.6 s, leaving the fade-out time to finish; fromScene is
            // set just before loading.
            Timer.Schedule(this, 0.6f, () =>
            {
                GlobalVariables.fromScene = "DailyScene";
                SceneManager.LoadScene("GameScene");
            });
        }

        public void BtnHomeClicked()
        {
            SceneSwitch.Instance.SwitchToMainScene("DailyScene");
        }
    }
}
