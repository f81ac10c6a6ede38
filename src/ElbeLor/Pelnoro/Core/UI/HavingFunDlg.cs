/*
 * Routes a yes/no prompt: Yes opens RateDlg and No opens ContactUsDlg. Each opens the next dialog
 * before hiding this one, and Awake records the instance for static access.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI {
    public class HavingFunDlg : Dialog
    {
        private static HavingFunDlg instance = null;
        public static HavingFunDlg Instance {
            get => instance;
        }

        protected override void Awake()
        {
            base.Awake();
            instance = this;
        }

        public void BtnYesClicked()
        {
            // The next dialog is shown before this one hides.
            DialogManager.Instance.ShowDialog("RateDlg");
            Hide();
        }

        public void BtnNoClicked()
        {
            DialogManager.Instance.ShowDialog("ContactUsDlg");
            Hide();
        }
    }
}
