/*
 * The daily challenge's content: DailyScene (index 4) with its bonus tiers, the daily scene's
 * canvas, the tier widgets, the daily dialogs and the two daily tutorials.
 */
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        /// <summary>
        /// Registers the daily scene and the daily prefabs, each built on demand by its factory
        /// from named children, Text labels and buttons bound to the new component's handlers.
        /// Fields such as btnContinue, info1, info2 and infoText are filled here, so each component
        /// holds its parts as soon as it is built. The claimed mark on a bonus item and the second
        /// tutorial page start hidden, so they appear only once something activates them.
        /// </summary>
        static partial void RegisterDaily()
        {
            Engine.RegisterScene(4, "DailyScene", () =>
            {
                Camera();
                Make("DailySceneManager").AddComponent<DailySceneManager>();
                Make("DailyContent").AddComponent<DailyContent>();
            });
            Engine.RegisterPrefab("Prefabs/UI/Widgets/DailyBonusItem", () =>
            {
                GameObject item = Make("DailyBonusItem");
                // Label returns the Text, so its gameObject is hidden; `show` skips the inactive
                // label until it is switched on.
                Label("FinishedLabel", item.transform, "Claimed").gameObject.SetActive(false);
                return item;
            });
            Engine.RegisterPrefab("Prefabs/UI/Widgets/DailyBonusDisableItem", () =>
            {
                GameObject item = Make("DailyBonusDisableItem");
                Label("Locked", item.transform, "Locked");
                return item;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/DailyWinDlg", () =>
            {
                // The dialog keeps its Continue button in btnContinue; the reward label is fixed
                // text.
                DailyWinDlg dlg = Dlg<DailyWinDlg>("Daily Challenge complete!");
                Label("Reward", dlg.transform, "+25");
                dlg.btnContinue = Button("Continue", dlg.transform, dlg.BtnContinueClicked, "Continue").gameObject;
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/DailyCompleteDlg", () =>
            {
                // Built with Make rather than Dlg, so it carries no title text; its OK button goes
                // straight to Close.
                DailyCompleteDlg dlg = Make("DailyCompleteDlg").AddComponent<DailyCompleteDlg>();
                Label("Info", dlg.transform, "Today's challenge is done. Come back tomorrow!");
                Button("Ok", dlg.transform, dlg.Close, "OK");
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/TutorialDailyGame", () =>
            {
                TutorialDailyGame tutorial = Make("TutorialDailyGame").AddComponent<TutorialDailyGame>();
                tutorial.info1 = Make("info1", tutorial.transform);
                tutorial.infoText = Label("infoText", tutorial.info1.transform);
                // info2 is the label's own object, so the GotIt button becomes its child and is
                // hidden together with it at the next step.
                tutorial.info2 = Label("info2", tutorial.transform, "Each butterfly is a star: stars win coins in the daily scene.").gameObject;
                Button("GotIt", tutorial.info2.transform, tutorial.FinishTutorial, "Got it");
                tutorial.info2.SetActive(false);
                return tutorial.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/TutorialDailyUI", () =>
            {
                TutorialDailyUI tutorial = Make("TutorialDailyUI").AddComponent<TutorialDailyUI>();
                Label("Info", tutorial.transform, "Play each day's challenge and claim the coins of the stars you collect.");
                Button("GotIt", tutorial.transform, tutorial.FinishTutorial, "Got it");
                return tutorial.gameObject;
            });
        }

        /// <summary>
        /// Binds the days and stars labels, the play button and the done notice to the manager's
        /// fields; Play and Home call the handlers of the manager on this same object.
        /// </summary>
        private static GameObject BuildDailySceneUI()
        {
            DailySceneUIManager ui = Make("DailySceneUI").AddComponent<DailySceneUIManager>();
            ui.daysLabel = Label("Days", ui.transform);
            ui.starLabel = Label("Stars", ui.transform);
            ui.btnPlay = Button("Play", ui.transform, ui.BtnPlayClicked, "Play today's challenge").gameObject;
            ui.todayDone = Label("TodayDone", ui.transform, "Today's challenge is done").gameObject;
            Button("Home", ui.transform, ui.BtnHomeClicked, "Home");
            return ui.gameObject;
        }
    }
}
