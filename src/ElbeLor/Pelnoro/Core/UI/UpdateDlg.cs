/*
 * A dialog that prompts for an app update. Showing it hides the close button when an update is
 * forced, the update button opens the store page, and cancelling hands control to the next queued
 * dialog.
 */
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class UpdateDlg : Dialog
    {
        #region member variables

        private static UpdateDlg instance = null;
        public static UpdateDlg Instance
        {
            get { return instance; }
        }
        public GameObject closeBtn;

        #endregion

        #region Client Funcs

        protected override void Awake()
        {
            base.Awake();
            instance = this;
        }

        public override void Show()
        {
            base.Show();
            // With ForceUpdate set, the close button is hidden so the dialog cannot be dismissed
            // that way; the flag is read on every Show, so it must be set before the dialog is
            // shown.
            if (GlobalVariables.ForceUpdate)
            {
                closeBtn.SetActive(false);
            }
            else
            {
                closeBtn.SetActive(true);
            }
        }

        public void BtnUpdateClicked()
        {
            AudioManager.Instance.PlayAudioEffect("button_click");
            GlobalVariables.ResumeFromDesktop = false;
            Application.OpenURL("market://details?id=" + Conf.GeneralConfig.PackageName);

        }

        public void BtnCancelClicked()
        {
            AudioManager.Instance.PlayAudioEffect("button_click");
            if (GlobalVariables.DialogOpenList.Count > 0)
            {
                DialogManager.Instance.ShowDialog(GlobalVariables.DialogOpenList.Dequeue());
            }
            Hide();
        }
        #endregion
    }
}// namespace end
