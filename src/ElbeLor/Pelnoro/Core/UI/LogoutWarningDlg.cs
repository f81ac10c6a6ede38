/*
 * Asks the player to confirm logging out of the social account: confirm logs out and closes,
 * cancel only closes.
 */
using UnityEngine;
using ElbeLor.Pelnoro.Conf;
using DG.Tweening;

namespace ElbeLor.Pelnoro.Core.UI {
    public class LogoutWarningDlg : Dialog {

        /// <summary>
        /// Set in Awake, so it stays null until the dialog has been created once.
        /// </summary>
        public static LogoutWarningDlg Instance
        {
            get { return instance; }
        }

        private static LogoutWarningDlg instance;

        protected override void Awake()
        {
            base.Awake();

            instance = this;
        }

        protected override void Start()
        {
            base.Start();
        }

        //confirm
        public void BtnConfirmClicked(){

            FacebookUtilities.Instance.LogOutFacebook();
            Close();
        }

        //cancel
        public void BtnCancelClicked(){
            Close();
        }
    }
}
