/*
 * A tutorial dialog that registers itself as the singleton when it wakes; its OK and close buttons
 * both just close it, and titleAnim is a public field for assignment in the Unity editor.
 */
using UnityEngine;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class TutorialDlg : Dialog
    {
        #region member variables
        private static TutorialDlg instance = null;
        public static TutorialDlg Instance
        {
            get { return instance; }
        }
        public Animator titleAnim;
        #endregion

        #region Client Funcs

        protected override void Awake()
        {
            instance = this;
        }

        public void BtnOkClicked()
        {
            Close();
        }

        public void BtnCloseClicked()
        {
            Close();
        }
        #endregion
    }
}// namespace end
