/*
 * The settings part's prefab content: the two settings dialogs, how to play (its pages and their
 * selectors), the rate prompt (having fun, rate, contact us, the reward) and the quit dialog, each
 * with its labels and its buttons bound to the dialog's handlers.
 */
using System.Collections.Generic;
using System.Reflection;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        /// <summary>
        /// Registers each settings-part dialog under its prefab path. Every factory creates the
        /// dialog through Dlg with its title, adds buttons bound to that dialog's own handlers and
        /// stores in the dialog's fields the buttons it refers to. The two how-to-play dialogs
        /// share HowToPlay, which differs between them only in the page texts and fills its fields
        /// by reflection, reaching the arrow handlers through Handler by method name.
        /// </summary>
        static partial void RegisterSettings()
        {
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/MainSettingDlg", () =>
            {
                MainSettingDlg dlg = Dlg<MainSettingDlg>("Settings");
                Transform t = dlg.transform;
                // Buttons kept in fields are the ones the dialog refers to later; HowToPlay and
                // ContactUs are only wired to their handlers.
                dlg.soundBtn = Button("Sound", t, dlg.BtnSoundClicked, "Sound").gameObject;
                dlg.musicBtn = Button("Music", t, dlg.BtnMusicClicked, "Music").gameObject;
                dlg.notificationBtn = Button("Notification", t, dlg.BtnNotificationClicked, "Notification").gameObject;
                Button("HowToPlay", t, dlg.BtnHowToPlayClicked, "How to play");
                dlg.rateUsBtn = Button("RateUs", t, dlg.BtnRateUsClicked, "Rate us").gameObject;
                Button("ContactUs", t, dlg.BtnContactUsClicked, "Contact us");
                dlg.loginFacebookBtn = Button("loginFacebookBtn", t, dlg.BtnLoginFacebookClicked, "Data Sync").gameObject;
                dlg.quitBtn = Button("Quit", t, dlg.BtnQuitClicked, "Quit").gameObject;
                Button("Close", t, dlg.BtnCloseClicked);
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/GameSettingDlg", () =>
            {
                GameSettingDlg dlg = Dlg<GameSettingDlg>("Settings");
                Transform t = dlg.transform;
                dlg.soundBtn = Button("Sound", t, dlg.BtnSoundClicked, "Sound").gameObject;
                dlg.musicBtn = Button("Music", t, dlg.BtnMusicClicked, "Music").gameObject;
                dlg.howToPlayBtn = Button("HowToPlay", t, dlg.BtnHowToPlayClicked, "How to play").gameObject;
                Button("Share", t, dlg.BtnShareClicked, "Share");
                dlg.homeBtn = Button("Home", t, dlg.BtnHomeClicked, "Home").gameObject;
                dlg.chapterBtn = Button("Chapter", t, dlg.BtnChapterClicked, "Chapters").gameObject;
                dlg.dailyBtn = Button("Daily", t, dlg.BtnDailyChallengeBonusClicked, "Daily").gameObject;
                dlg.resumeBtn = Button("Resume", t, dlg.BtnResumClicked, "Resume").gameObject;
                Button("Close", t, dlg.BtnCloseClicked);
                return dlg.gameObject;
            });
            // Three texts give three pages and three selectors, Page1 to Page3 and Selector1 to
            // Selector3.
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/HowToPlayDlg", () => HowToPlay<HowToPlayDlg>(
                "Swipe across the letters to make a word.",
                "Each word you find fills its row.",
                "Stuck? Hint shows a letter, Shuffle mixes the letters."));
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/HowToPlayExtraDlg", () => HowToPlay<HowToPlayExtraDlg>(
                "Words that fit no row are extra words.",
                "Each extra word fills the prize jar.",
                "Open the full jar for coins."));
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/HavingFunDlg", () =>
            {
                HavingFunDlg dlg = Dlg<HavingFunDlg>("Having fun?");
                Button("Yes", dlg.transform, dlg.BtnYesClicked, "Yes");
                Button("No", dlg.transform, dlg.BtnNoClicked, "No");
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/RateDlg", () =>
            {
                RateDlg dlg = Dlg<RateDlg>("Please rate us!");
                Button("Rate", dlg.transform, dlg.BtnRateClicked, "Rate");
                Button("Cancel", dlg.transform, dlg.BtnCancelClicked, "Later");
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/ContactUsDlg", () =>
            {
                ContactUsDlg dlg = Dlg<ContactUsDlg>("Tell us how to make the game better.");
                Button("Send", dlg.transform, dlg.BtnSendClicked, "Send");
                Button("Cancel", dlg.transform, dlg.BtnCancelClicked, "Cancel");
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/RateRewardDlg", () =>
            {
                RateRewardDlg dlg = Dlg<RateRewardDlg>("Thank you!");
                dlg.rewardText = Label("rewardText", dlg.transform, "+50");
                dlg.btnClaim = Button("Claim", dlg.transform, dlg.BtnClaimClicked, "Claim").gameObject;
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/QuitDlg", () =>
            {
                QuitDlg dlg = Dlg<QuitDlg>("Quit the game?");
                Button("Yes", dlg.transform, dlg.BtnQuitYesClicked, "Yes");
                Button("No", dlg.transform, dlg.BtnQuitNoClicked, "No");
                return dlg.gameObject;
            });
        }

        // One page under the pageView and one selector (its "Active" child lit on its page) per text.
        private static GameObject HowToPlay<T>(params string[] pages) where T : Dialog
        {
            // For three pages this builds Page1, Page2 and Page3 under pageView and Selector1 to
            // Selector3 on the dialog, whose Active labels read 1/3, 2/3 and 3/3.
            T dlg = Dlg<T>("How to play");
            PageView view = Make("pageView", dlg.transform).AddComponent<PageView>();
            List<GameObject> selectors = new List<GameObject>();
            for (int i = 0; i < pages.Length; i++)
            {
                Label("Page" + (i + 1), view.transform, pages[i]);
                GameObject selector = Make("Selector" + (i + 1), dlg.transform);
                Label("Active", selector.transform, (i + 1) + "/" + pages.Length);
                selectors.Add(selector);
            }
            // The fields are set by name: selectors and BtnNext as public instance fields,
            // pageView as a non-public one. A name missing on T makes GetField return null and
            // SetValue throw, so every dialog type passed here must declare all three.
            typeof(T).GetField("selectors").SetValue(dlg, selectors);
            typeof(T).GetField("pageView", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(dlg, view);
            // The arrows bind to LeftBtnClicked and RightBtnClicked by name; only the forward
            // button is stored, in BtnNext.
            Button("BtnLeft", dlg.transform, Handler(dlg, "LeftBtnClicked"), "<");
            typeof(T).GetField("BtnNext").SetValue(dlg, Button("BtnNext", dlg.transform, Handler(dlg, "RightBtnClicked"), ">").gameObject);
            Button("Close", dlg.transform, dlg.Close);
            return dlg.gameObject;
        }

        private static UnityAction Handler(object target, string method)
        {
            // Binds the named instance method of target as a UnityAction, so it must take no
            // parameters and return void; CreateDelegate throws when no matching method is found.
            return (UnityAction)System.Delegate.CreateDelegate(typeof(UnityAction), target, method);
        }
    }
}
