/*
 * Confirmation dialog for leaving the app: Yes calls Application.Quit, No just closes the dialog,
 * and Awake publishes the instance through the static Instance property.
 */
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class QuitDlg : Dialog
    {
        private static QuitDlg instance = null;

        public Animator titleAnim;

        public static QuitDlg Instance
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

        public void BtnQuitYesClicked()
        {
            Application.Quit();
        }

        public void BtnQuitNoClicked()
        {
            Close();
        }
    }
}
