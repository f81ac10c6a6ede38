/*
 * Leads a new player through the tutorials; it exists only while TutorialProgress is below 7.
 * TutorialProgress 0-1 is Tutorial1 (level 1), 2-3 Tutorial2 and 4 Tutorial3 (level 3), 5
 * Tutorial4 (the first extra word, from level 6) and 6 the prize button; 7 means all are done.
 * ShowTutorial puts the current tutorial in the game scene when the level is its level, and
 * FinishTutorial moves on to the next one, showing it at once when it belongs to the same level.
 */
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    public class TutorialManager : MonoBehaviour
    {
        // The tutorial of each TutorialProgress value (0 for the prize button step) and its level.
        private static readonly int[] Tutorials = { 1, 1, 2, 2, 3, 4, 0 };
        private static readonly int[] Levels = { 1, 1, 3, 3, 3, 6, 6 };

        private GameObject tutorial;

        private static TutorialManager instance;

        public static TutorialManager Instance
        {
            get { return instance; }
        }

        void Awake()
        {
            instance = this;
        }

        public bool CheckCurrentTutorial(int step)
        {
            int progress = UserData.Instance.GetService().TutorialProgress;
            return progress < Tutorials.Length && Tutorials[progress] == step;
        }

        // A level is loading: a tutorial left from the previous level goes.
        public void AddTutorial()
        {
            if (tutorial != null)
            {
                Destroy(tutorial);
            }
        }

        public void ShowTutorial()
        {
            int progress = UserData.Instance.GetService().TutorialProgress;
            int level = UserData.Instance.GetService().CurrentLevel;
            if (tutorial != null || progress >= Tutorials.Length || Tutorials[progress] == 0)
            {
                return;
            }
            // Tutorial4 waits for an extra word; the others show on their own level only.
            if (CheckCurrentTutorial(4) ? WordRegion.Instance.currCheckWord == string.Empty : level != Levels[progress])
            {
                return;
            }
            tutorial = Instantiate(Resources.Load<GameObject>("Prefabs/UI/Tutorials/Tutorial" + Tutorials[progress]));
        }

        public void FinishTutorial()
        {
            UserDataStruct data = UserData.Instance.GetService();
            int current = Tutorials[data.TutorialProgress];
            while (data.TutorialProgress < Tutorials.Length && Tutorials[data.TutorialProgress] == current)
            {
                data.TutorialProgress++;
            }
            if (tutorial != null)
            {
                Destroy(tutorial);
                tutorial = null;
            }
            LineDrawer.instance.gameObject.SetActive(true);
            GameSceneUIManager.Instance.ToggleAllBtnClickEvents(true);
            UserData.Instance.Save();
            ShowTutorial();
        }
    }
}
