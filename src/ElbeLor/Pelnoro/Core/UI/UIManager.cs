/*
 * Points every scene's UI at the current camera and resets what is shown by calling each UI
 * manager's singleton in turn. Apart from its own singleton reference, set in Awake, this class
 * holds no state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ElbeLor.Pelnoro.Core.UI
{
    public class UIManager : MonoBehaviour
    {
        #region member variables
        private static UIManager instance;

        public static UIManager Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
        }

        #endregion
        #region client funcs

        /// <summary>
        /// Each scene manager's camera is refreshed before that scene is hidden, and all dialogs
        /// are closed, so nothing from the previous screen stays visible. The scene and dialog
        /// managers must already exist, because only the tutorial singletons are null-checked.
        /// </summary>
        public void RefreshUI()
        {
            MainSceneUIManager.Instance.UpdateCamera();
            MainSceneUIManager.Instance.HideUI();

            GameSceneUIManager.Instance.UpdateCamera();
            GameSceneUIManager.Instance.HideUI();

            ChapterSceneUIManager.Instance.UpdateCamera();
            ChapterSceneUIManager.Instance.HideUI();

            DailySceneUIManager.Instance.UpdateCamera();
            DailySceneUIManager.Instance.HideUI();

            DialogManager.Instance.UpdateCamera();
            DialogManager.Instance.CloseAllDialogs();

            TopCanvasManager.Instance.UpdateCamera();

            Functions.Instance.UpdateCamera(Transition.Instance.gameObject, Conf.UIConfig.SortingLayerTransition, 10);

            if (Tutorial1.Instance != null)
            {
                Tutorial1.Instance.UpdateCamera();
            }

            if (Tutorial2.Instance != null)
            {
                Tutorial2.Instance.UpdateCamera();
            }
            
            if (Tutorial3.Instance != null)
            {
                Tutorial3.Instance.UpdateCamera();
            }

            if (Tutorial4.Instance != null)
            {
                Tutorial4.Instance.UpdateCamera();
            }
        }
        #endregion
    }
}// namespace end
