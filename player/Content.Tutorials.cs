/*
 * The tutorials of levels 1, 3 and 6 and of the reward video (their steps, each with its text and the
 * button that moves it on), and the extra-word prize dialog with its buttons bound.
 */
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        /// <summary>
        /// RegisterTutorials is one of the partial parts that Content.Register calls. Each
        /// RegisterPrefab call pairs a resource path with a lambda that builds that prefab's object
        /// tree from plain objects and returns its root.
        /// </summary>
        static partial void RegisterTutorials()
        {
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/Tutorial1", () =>
            {
                GameObject tutorial = Make("Tutorial1");
                // The loop runs for i = 1 and i = 2 and builds the children Line1 and Line2 under
                // the tutorial root.
                for (int i = 1; i <= 2; i++)
                {
                    // Setting positionCount to 2 makes each LineRenderer a single straight segment
                    // with a start point and an end point.
                    Make("Line" + i, tutorial.transform).AddComponent<LineRenderer>().positionCount = 2;
                }
                // Tutorial1 is added only after both lines exist, so they are already its children
                // when the component is attached.
                Tutorial1 first = tutorial.AddComponent<Tutorial1>();
                // Both steps pass a null handler, so TutorialStep gives them no button. Only info1
                // starts visible; info2 stays hidden until other code turns it on.
                first.info1 = TutorialStep("info1", tutorial.transform, "Swipe the letters U and P to make UP.", null, null, true);
                first.info2 = TutorialStep("info2", tutorial.transform, "Now swipe C, U and P to make CUP.", null, null, false);
                return tutorial;
            });
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/Tutorial2", () =>
            {
                Tutorial2 tutorial = Make("Tutorial2").AddComponent<Tutorial2>();
                // The button's name comes from the handler: BtnGotItClicked becomes BtnGotIt under
                // infoStep1. The step's label reads Got it.
                tutorial.infoStep1 = TutorialStep("infoStep1", tutorial.transform, "Stuck? Shuffle mixes the letters, and Hint reveals one.", "Got it", tutorial.BtnGotItClicked, true);
                tutorial.infoStep2 = TutorialStep("infoStep2", tutorial.transform, "Tap Hint to reveal a letter. This one is free!", null, null, false);
                // maskHint2 is an empty placeholder object that starts hidden.
                tutorial.maskHint2 = Make("maskHint2", tutorial.transform);
                tutorial.maskHint2.SetActive(false);
                return tutorial.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/Tutorial3", () =>
            {
                Tutorial3 tutorial = Make("Tutorial3").AddComponent<Tutorial3>();
                // The step is not kept in a field. Its button is the only link between the step
                // and the Tutorial3 component.
                TutorialStep("info", tutorial.transform, "Find the word with the stars to earn a coin for each star.", "Got it", tutorial.BtnGotItClicked, true);
                return tutorial.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/Tutorial4", () =>
            {
                Tutorial4 tutorial = Make("Tutorial4").AddComponent<Tutorial4>();
                // Step one starts active, and its Next button is named BtnStepOne. Step two starts
                // hidden, and its button is named BtnStepTwo.
                tutorial.infoStep1 = TutorialStep("infoStep1", tutorial.transform, "You found an extra word! It is not in the rows, but it counts.", "Next", tutorial.BtnStepOneClicked, true);
                tutorial.infoStep2 = TutorialStep("infoStep2", tutorial.transform, "Extra words fill the prize box. Fill it to win coins.", "Got it", tutorial.BtnStepTwoClicked, false);
                return tutorial.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/TutorialRewardVideo", () =>
            {
                TutorialRewardVideo tutorial = Make("TutorialRewardVideo").AddComponent<TutorialRewardVideo>();
                TutorialStep("info", tutorial.transform, "Watch a video to earn free coins.", "Got it", tutorial.BtnGotItClicked, true);
                return tutorial.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/PrizeDlg", () =>
            {
                PrizeDlg dlg = Make("PrizeDlg").AddComponent<PrizeDlg>();
                // The Next and Share buttons share the Buttons container, so the two can be shown
                // or hidden as a group. Close sits apart under its own BtnClose object.
                dlg.Buttons = Make("Buttons", dlg.transform);
                dlg.nextBtn = Button("Next", dlg.Buttons.transform, dlg.BtnNextClicked, "Collect");
                dlg.shareBtn = Button("Share", dlg.Buttons.transform, dlg.BtnShareClicked, "Share");
                dlg.BtnClose = Make("BtnClose", dlg.transform);
                dlg.closeBtn = Button("Close", dlg.BtnClose.transform, dlg.BtnCloseClicked, "Close");
                return dlg.gameObject;
            });
        }

        // A tutorial step: its text, and the button that moves the tutorial on, when it has one.
        private static GameObject TutorialStep(string name, Transform parent, string text, string label, UnityAction onClick, bool active)
        {
            // The step is an empty object under the parent, and its text goes on a child named
            // Info.
            GameObject step = Make(name, parent);
            Label("Info", step.transform, text);
            if (onClick != null)
            {
                // The button is named after the handler's method with every Clicked removed. For
                // example, tutorial.BtnStepOneClicked gives a button named BtnStepOne, and its
                // Text child gets the label.
                Button(onClick.Method.Name.Replace("Clicked", string.Empty), step.transform, onClick, label);
            }
            // The step's active state is set only after its children are built, so a hidden step
            // hides its text and its button together.
            step.SetActive(active);
            return step;
        }
    }
}
