/*
 * Offers a returning player a coin reward keyed by GlobalVariables.RewardRecallDay. Show fills in
 * the amount, and OK locks the buttons and starts a coin-fly animation. When the shared
 * CoinFlyComplete event fires, the dialog hides after a short delay and opens the next queued
 * dialog. It listens for that event only while it is enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class WelcomeBackDlg : Dialog
    {
        #region member variables
        private static WelcomeBackDlg instance = null;
        public static WelcomeBackDlg Instance
        {
            get
            {
                return instance;
            }
        }

        public GameObject CoinImg;
        public GameObject bgLight;

        public GameObject btnOk;
        public GameObject btnClose;
        #endregion

        public Text coinNum;

        /// <summary>
        /// Cached once in Awake so that StartListening and StopListening receive the same delegate,
        /// which lets the listener be removed.
        /// </summary>
        UnityAction coinFly;

        #region Client Funcs

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            coinFly = CoinFlyEnd;
            Functions.Instance.LoopRotate(bgLight, 24f);
        }

        public void BtnOkClicked()
        {
            ToggleBtnClick(false);
            // Show only displays the dialog when RewardInfo has this day's key, so this lookup
            // succeeds as long as RewardRecallDay has not changed since Show.
            int reward = Conf.RemindRewardConfig.RewardInfo[GlobalVariables.RewardRecallDay];
            TopCanvasManager.Instance.ShowRewardCoin(CoinImg.transform.position, Functions.Instance.GetCurrentCoinImage().transform.position, 0.2f, reward, 3);
        }

        public override void Show()
        {
            Debug.Log("show WelcomeBackDlg");
            if (!Conf.RemindRewardConfig.RewardInfo.ContainsKey(GlobalVariables.RewardRecallDay))
            {
                return;
            }
            base.Show();
            coinNum.text = "+" + Conf.RemindRewardConfig.RewardInfo[GlobalVariables.RewardRecallDay].ToString();
        }

        void CoinFlyEnd()
        {
            // A completion event that arrives after the dialog was hidden is ignored, so a hidden
            // dialog never dequeues another dialog.
            if (gameObject.activeSelf)
            {
                Timer.Schedule(this, 0.6f, delegate ()
                {
                    Hide();
                    if (GlobalVariables.DialogOpenList.Count > 0)
                    {
                        DialogManager.Instance.ShowDialog(GlobalVariables.DialogOpenList.Dequeue());
                    }
                });
            }
        }

        public void ToggleBtnClick(bool isEnable)
        {
            btnOk.GetComponent<Image>().raycastTarget = isEnable;
            btnClose.GetComponent<Image>().raycastTarget = isEnable;
        }

        void OnEnable()
        {
            // The buttons are re-enabled each time the dialog appears, which undoes the lock that
            // BtnOkClicked set the previous time.
            ToggleBtnClick(true);
            EventManager.Instance.StartListening(Constants.CoinFlyComplete, coinFly);
        }

        void OnDisable()
        {
            EventManager.Instance.StopListening(Constants.CoinFlyComplete, coinFly);
        }
        #endregion
    }
}// namespace end
