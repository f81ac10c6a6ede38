/*
 * What the Unity scene and prefab files held: the root objects of each scene and the prefab
 * content whose name differs from its component, built from plain objects. Fields left unset here
 * get the engine's blank placeholders.
 */
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        /// <summary>
        /// Scenes are registered under an index and a name, and Program loads index 0 first. The
        /// partial parts then register their prefabs. Registration has to finish before any scene
        /// builder calls Resources.Load on these paths.
        /// </summary>
        public static void Register()
        {
            Engine.RegisterScene(0, "Init", BuildInit);
            Engine.RegisterScene(1, "MainScene", () => { Camera(); Make("MainSceneManager").AddComponent<MainSceneManager>(); });
            Engine.RegisterScene(2, "GameScene", BuildGame);
            RegisterCommon();
            RegisterTutorials();
            RegisterChapters();
            RegisterDaily();
            RegisterSpinAndAchievements();
            RegisterShop();
            RegisterSocial();
            RegisterSettings();
        }

        // The content of each part of the game, in the files named after it.
        static partial void RegisterTutorials();
        /// <summary>
        /// A partial method that has no body anywhere is removed together with its calls. A part
        /// whose file is absent therefore still compiles, and Register simply skips it.
        /// </summary>
        static partial void RegisterChapters();
        static partial void RegisterDaily();
        static partial void RegisterSpinAndAchievements();
        static partial void RegisterShop();
        static partial void RegisterSocial();
        static partial void RegisterSettings();

        /// <summary>
        /// Builds the Init scene. MyGame holds Functions, UIManager and ElbeLorAdManager directly.
        /// Each ad, analytics and purchase manager sits on its own child. InitGame is created last,
        /// after every manager object is in the scene.
        /// </summary>
        private static void BuildInit()
        {
            Camera();
            GameObject myGame = Make("MyGame");
            // DontDestroyOnLoad keeps MyGame, its UI canvas and every manager child alive when
            // scenes 1 and 2 are loaded later.
            Object.DontDestroyOnLoad(myGame);
            Make("UI", myGame.transform).AddComponent<Canvas>();
            myGame.AddComponent<Functions>();
            myGame.AddComponent<UIManager>();
            myGame.AddComponent<ElbeLorAdManager>();
            Make("AdmobManager", myGame.transform).AddComponent<AdmobManager>();
            Make("AppLovin", myGame.transform).AddComponent<AppLoveinManager>();
            Make("UnityAdsManager", myGame.transform).AddComponent<UnityAdsManager>();
            Make("ChartBoostManager", myGame.transform).AddComponent<ChartBoostManager>();
            Make("FacebookAdManager", myGame.transform).AddComponent<FacebookAdManager>();
            Make("FacebookUtilities", myGame.transform).AddComponent<FacebookUtilities>();
            Make("Purchaser", myGame.transform).AddComponent<Purchaser>();
            Make("AppsflyerManager", myGame.transform).AddComponent<AppsflyerManager>();
            Make("Analysis", myGame.transform).AddComponent<Analysis>();
            // LoadingImg and InitGame are separate roots and are not kept by DontDestroyOnLoad, so
            // they belong to the Init scene only.
            Make("LoadingImg").AddComponent<Image>();
            Make("InitGame").AddComponent<InitGame>();
        }

        /// <summary>
        /// Builds the GameScene roots: a GameSceneManager, GameLogic with its Pan and LineDrawer
        /// children, and WordRegion with three layout columns.
        /// </summary>
        private static void BuildGame()
        {
            Camera();
            Make("GameSceneManager").AddComponent<GameSceneManager>();
            GameObject logic = Make("GameLogic");
            GameObject pan = Make("Pan", logic.transform);
            Make("CenterPoint", pan.transform);
            pan.AddComponent<CanvasGroup>();
            // This loads the PanLetter prefab that RegisterCommon registers. The load works
            // because Content.Register has already run before any scene is built.
            pan.AddComponent<Pan>().letterPrefab = Resources.Load<GameObject>("Prefabs/Game/PanLetter");
            Make("LineDrawer", logic.transform).AddComponent<LineDrawer>();
            // GameLogic is added after the Pan and LineDrawer children exist.
            logic.AddComponent<GameLogic>();

            WordRegion region = Make("WordRegion").AddComponent<WordRegion>();
            // GetComponent picks the Word, Cell and WordLetter components that the matching prefab
            // builders in RegisterCommon add.
            region.WordPrefab = Resources.Load<GameObject>("Prefabs/Game/Word").GetComponent<Word>();
            region.CellPrefab = Resources.Load<GameObject>("Prefabs/Game/Cell").GetComponent<Cell>();
            region.LetterPrefab = Resources.Load<GameObject>("Prefabs/Game/WordLetter").GetComponent<WordLetter>();
            // Each name in this array becomes a child column of WordRegion, and each column gets a
            // VerticalLayoutGroup.
            foreach (string layout in new[] { "OneRowLayout", "LeftLayout", "RightLayout" })
            {
                GameObject column = Make(layout, region.transform);
                column.AddComponent<VerticalLayoutGroup>();
            }
            // Find looks the columns up by the names in the array above. If a name changes in one
            // place but not the other, Find returns null and the field stays null.
            region.OneRowLayout = (RectTransform)region.transform.Find("OneRowLayout");
            region.LeftLayout = (RectTransform)region.transform.Find("LeftLayout");
            region.RightLayout = (RectTransform)region.transform.Find("RightLayout");
        }

        private static void RegisterCommon()
        {
            Engine.RegisterPrefab("Prefabs/Common/TopCanvas", () => Make("TopCanvas").AddComponent<TopCanvasManager>().gameObject);
            Engine.RegisterPrefab("Prefabs/Common/sceneSwitcher", () => Make("sceneSwitcher").AddComponent<SceneSwitch>().gameObject);
            Engine.RegisterPrefab("Prefabs/Common/SceneTransition", () =>
            {
                GameObject transition = Make("SceneTransition");
                // The Transition tag lets other code find this object by tag instead of by name.
                transition.tag = "Transition";
                transition.AddComponent<Transition>();
                return transition;
            });
            Engine.RegisterPrefab("Prefabs/UI/MainSceneUI", BuildMainSceneUI);
            Engine.RegisterPrefab("Prefabs/UI/GameSceneUI", BuildGameSceneUI);
            Engine.RegisterPrefab("Prefabs/UI/DailySceneUI", BuildDailySceneUI);
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/Dialogs", () => Make("Dialogs").AddComponent<DialogManager>().gameObject);

            // The Title and Buttons containers are stored in the dialog's fields. Next and Share
            // both sit under Buttons.
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/GameWinDlg", () =>
            {
                GameWinDlg dlg = Make("GameWinDlg").AddComponent<GameWinDlg>();
                dlg.Title = Make("Title", dlg.transform);
                Label("Text", dlg.Title.transform, "Well done!");
                dlg.Buttons = Make("Buttons", dlg.transform);
                dlg.BtnNext = Button("Next", dlg.Buttons.transform, dlg.BtnNextClicked, "Next").gameObject;
                dlg.BtnShare = Button("Share", dlg.Buttons.transform, dlg.BtnShareClicked, "Share").gameObject;
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/UI/Dialogs/MoreComingDlg", () =>
            {
                MoreComingDlg dlg = Make("MoreComingDlg").AddComponent<MoreComingDlg>();
                Label("Text", dlg.transform, "You have played every level. More are coming soon!");
                Button("OK", dlg.transform, dlg.BtnOkClicked, "OK");
                return dlg.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/Game/PanLetter", () =>
            {
                GameObject letter = Make("PanLetter");
                letter.AddComponent<Image>();
                Label("Letter", letter.transform);
                return letter;
            });
            Engine.RegisterPrefab("Prefabs/Game/Word", () =>
            {
                Word word = Make("Word").AddComponent<Word>();
                // The layout group and the canvas group are stored on Word as they are created.
                // Rect is then read from the same object.
                word.LayoutGroup = word.gameObject.AddComponent<HorizontalLayoutGroup>();
                word.CanvasGroup = word.gameObject.AddComponent<CanvasGroup>();
                word.Rect = word.GetComponent<RectTransform>();
                return word.gameObject;
            });
            Engine.RegisterPrefab("Prefabs/Game/Cell", () =>
            {
                GameObject cell = Make("Cell");
                cell.AddComponent<Image>();
                return cell.AddComponent<Cell>().gameObject;
            });
            Engine.RegisterPrefab("Prefabs/Game/WordLetter", () =>
            {
                WordLetter letter = Make("WordLetter").AddComponent<WordLetter>();
                // Img holds the letter's Image, so the letter can change its look without
                // searching for the component.
                letter.Img = letter.gameObject.AddComponent<Image>();
                // A row's letter stays hidden until its word is found or hinted.
                letter.transform.localScale = Vector3.zero;
                return letter.gameObject;
            });
        }

        /// <summary>
        /// Play and Daily sit under VerticalButtons, and the other menu buttons sit under
        /// BottomButtons. SuperSale is a direct child of the UI root, and its remainTm label is
        /// nested inside it.
        /// </summary>
        private static GameObject BuildMainSceneUI()
        {
            MainSceneUIManager ui = Make("MainSceneUI").AddComponent<MainSceneUIManager>();
            ui.VerticalButtons = Make("VerticalButtons", ui.transform);
            ui.BtnPlay = Button("Play", ui.VerticalButtons.transform, ui.PlayBtnClicked, "Play").gameObject;
            ui.BtnDaily = Button("DailyChallenge", ui.VerticalButtons.transform, ui.BtnDailyChallengeClicked, "Daily").gameObject;
            ui.BottomButtons = Make("BottomButtons", ui.transform);
            Button("Setting", ui.BottomButtons.transform, ui.BtnSettingClicked, "Settings");
            Button("Shop", ui.BottomButtons.transform, ui.BtnShopClicked, "Shop");
            ui.BtnAchievement = Button("Achievement", ui.BottomButtons.transform, ui.BtnAchievementClicked, "Achievements").gameObject;
            // RedPoint is a child of the Achievements button. Its Text child shows the fixed mark
            // !.
            Label("Text", Make("RedPoint", ui.BtnAchievement.transform).transform, "!");
            ui.BtnFacebook = Button("Facebook", ui.BottomButtons.transform, ui.BtnFacebookClicked, "Facebook").gameObject;
            ui.BtnFriend = Button("Friends", ui.BottomButtons.transform, ui.BtnFriendsClicked, "Friends").gameObject;
            ui.BtnInbox = Button("Inbox", ui.BottomButtons.transform, ui.BtnInboxClicked, "Inbox").gameObject;
            // spin keeps the Button component itself, while the buttons around it keep their
            // GameObject.
            ui.spin = Button("Spin", ui.BottomButtons.transform, ui.BtnSpinClicked, "Spin");
            ui.BtnSuperSale = Button("SuperSale", ui.transform, ui.BtnSuperSaleClicked, "Sale").gameObject;
            ui.remainTm = Label("remainTm", ui.BtnSuperSale.transform);
            return ui.gameObject;
        }

        private static GameObject BuildGameSceneUI()
        {
            GameSceneUIManager ui = Make("GameSceneUI").AddComponent<GameSceneUIManager>();
            ui.buttons = Make("Buttons", ui.transform);
            // Hint gets no label of its own. Its only text is the HintPrice label, which is stored
            // in hintPriceText.
            Button hint = Button("Hint", ui.buttons.transform, ui.BtnHintClicked);
            ui.hintPriceText = Label("HintPrice", hint.transform);
            Button("Shuffle", ui.buttons.transform, ui.BtnShuffleClicked, "Shuffle");
            Button("Setting", ui.buttons.transform, ui.BtnSettingClicked, "Settings");
            ui.prizeBtn = Button("Prize", ui.buttons.transform, ui.BtnPrizeClicked, "Prize").gameObject;
            ui.rewardVideoBtn = Button("RewardVideo", ui.buttons.transform, ui.BtnRewardVideoClicked, "Free coins").gameObject;
            ui.superSaleBtn = Button("SuperSale", ui.buttons.transform, ui.BtnSuperSaleClicked, "Sale").gameObject;
            return ui.gameObject;
        }

        /// <summary>
        /// Make creates a named object. With a parent, SetParent uses false, so the child keeps its
        /// local position, rotation and scale relative to that parent. With a null parent, the
        /// object becomes a scene root.
        /// </summary>
        public static GameObject Make(string name, Transform parent = null)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            return go;
        }

        // A text of the prefabs, under its own object.
        private static Text Label(string name, Transform parent, string text = "")
        {
            // The Text lives on its own child object. When no text is passed, the label starts
            // empty.
            Text label = Make(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        // A dialog of that class under its title.
        private static T Dlg<T>(string title) where T : Dialog
        {
            // The object is named after the dialog type, for example Dlg<UpdateDlg> gives
            // UpdateDlg. Its title goes on a Title child.
            T dlg = Make(typeof(T).Name).AddComponent<T>();
            Label("Title", dlg.transform, title);
            return dlg;
        }

        // A button as the prefabs bind it: an Image to tap, the handler on its click and its label.
        public static Button Button(string name, Transform parent, UnityAction onClick, string label = null)
        {
            // The Image is added before the Button, so the button has a graphic to receive taps.
            GameObject go = Make(name, parent);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            button.onClick.AddListener(onClick);
            if (label != null)
            {
                // With a null label, no Text child is made at all. An empty string still makes an
                // empty Text child.
                Label("Text", go.transform, label);
            }
            return button;
        }

        private static void Camera()
        {
            // The camera is tagged MainCamera so that lookups by that tag find it. Its
            // orthographic size is 6.4 world units from the centre to the top edge.
            GameObject camera = Make("Main Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<UnityEngine.Camera>().orthographicSize = 6.4f;
        }
    }
}
