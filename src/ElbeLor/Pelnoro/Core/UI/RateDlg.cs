/*
 * Asks the player to rate the app. Rate plays a click, sets global flags, opens the store page for
 * GeneralConfig.PackageName and, during the rate-or-mail tutorial, marks its reward as earned
 * before closing. Cancel clears the tutorial flag instead and closes.
 */
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Conf;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class RateDlg : Dialog
    {
        private static RateDlg instance = null;

        public static RateDlg Instance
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
        }

        public void BtnRateClicked()
        {
            AudioManager.Instance.PlayAudioEffect("button_click");
            // These flags are set before OpenURL because opening the store can send the app to the
            // background right after the call.
            GlobalVariables.ResumeFromDesktop = false;
            GlobalVariables.SwitchOutRate = true;
            Application.OpenURL("market://details?id=" + GeneralConfig.PackageName);
            
            if (GlobalVariables.RateOrMailTutorial)
            {
                GlobalVariables.RateOrMailReward = true;
            }
            
            Close();
        }

        public void BtnCancelClicked()
        {
            // Cancelling ends the tutorial without setting RateOrMailReward, so only the Rate path
            // earns that reward.
            if (GlobalVariables.RateOrMailTutorial)
            {
                GlobalVariables.RateOrMailTutorial = false;
            }
            
            AudioManager.Instance.PlayAudioEffect("button_click");
            Close();
        }
    }
}
