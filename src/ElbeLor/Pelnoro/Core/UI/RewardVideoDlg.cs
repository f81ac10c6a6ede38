/*
 * Offers the player a reward video. OK plays a click, asks the ad manager to show the video,
 * refreshes the scene's reward-video button and hides the dialog; the close button just closes it.
 * Awake starts the rotating background light.
 */
using System.Xml.Schema;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class RewardVideoDlg : Dialog
    {
        private static RewardVideoDlg instance = null;
        public GameObject CoinImg;
        public GameObject bgLight;

        public static RewardVideoDlg Instance
        {
            get
            {
                return instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            instance = this;
            Functions.Instance.LoopRotate(bgLight, 24);
        }

        public void BtnOkClicked()
        {
            AudioManager.Instance.PlayAudioEffect("button_click");
            ElbeLorAdManager.Instance.ShowRewardVideo();
            GameSceneUIManager.Instance.ShowRewardVideoBtn();
            // Uses Hide rather than Close once the video has been requested.
            Hide();
        }

        public void BtnCloseClicked()
        {
            Close();
        }
    }
}
