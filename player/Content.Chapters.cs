/*
 * The chapter scene and the prefab content it uses: the chapter and level widgets ChapterGenerator
 * fills and names, the chapter tutorial and the chapter scene's UI with its home and return buttons.
 */
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Player
{
    public static partial class Content
    {
        static partial void RegisterChapters()
        {
            Engine.RegisterScene(3, "ChapterScene", BuildChapter);
            foreach (string kind in new[] { "Current", "Cleared", "Disabled" })
            {
                Engine.RegisterPrefab("Prefabs/UI/Widgets/SelectChapter" + kind, () => BuildChapterItem(kind));
            }
            foreach (string widget in new[] { "SelectLevel", "SelectLevelDisabled" })
            {
                Engine.RegisterPrefab("Prefabs/UI/Widgets/" + widget, () =>
                {
                    // ChapterGenerator names the item and its BtnEnter after the level; the label is
                    // named "Text" so that `show` prints it under that name, the one `press` takes.
                    GameObject level = Make(widget);
                    Label("Text", level.transform);
                    // Solved (a tick) and the lock are marked in words, for `show`.
                    Label(widget == "SelectLevel" ? "Solved" : "Lock", level.transform, widget == "SelectLevel" ? "solved" : "locked");
                    Make("BtnEnter", level.transform).AddComponent<Image>().gameObject.AddComponent<Button>();
                    level.AddComponent<Image>();
                    level.AddComponent<Button>();
                    return level;
                });
            }
            Engine.RegisterPrefab("Prefabs/UI/Tutorials/TutorialChapter", () =>
            {
                GameObject tutorial = Make("TutorialChapter");
                Make("Hand", tutorial.transform).AddComponent<Image>();
                Label("Text", tutorial.transform, "Tap the new level to play on!");
                return tutorial;
            });
            Engine.RegisterPrefab("Prefabs/UI/ChapterSceneUI", BuildChapterSceneUI);
        }

        private static void BuildChapter()
        {
            Camera();
            ChapterSceneManager manager = Make("ChapterSceneManager").AddComponent<ChapterSceneManager>();
            manager.chapters = Make("Chapters");
            manager.chapters.AddComponent<ScrollRect>();
            GameObject viewport = Make("Viewport", manager.chapters.transform);
            viewport.tag = "ChapterViewPort";
            manager.chapters.AddComponent<ChapterGenerator>().chapterRoot = Make("Content", viewport.transform);
        }

        // A chapter: the whole item is its button; it stretches (StretchItem) to hold its levels.
        private static GameObject BuildChapterItem(string kind)
        {
            GameObject chapter = Make("SelectChapter" + kind);
            chapter.GetComponent<RectTransform>().sizeDelta = new Vector2(689, 171);
            chapter.AddComponent<Image>();
            chapter.AddComponent<Button>();
            chapter.AddComponent<StretchItem>();
            foreach (string text in new[] { "Text", "ThemeText", "LetterMaxText" })
            {
                Label(text, chapter.transform);
            }
            if (kind == "Disabled")
            {
                Label("ProgressText", chapter.transform);
                Label("Lock", chapter.transform, "locked");
                return chapter;
            }
            GameObject badge = Make("Badge", chapter.transform);
            badge.AddComponent<Image>();
            // The current chapter's badge holds its progress; a cleared one says so.
            Label(kind == "Current" ? "ProgressText" : "Text", badge.transform, kind == "Current" ? "" : "Cleared");
            Make("LevelContainer", chapter.transform);
            return chapter;
        }

        private static GameObject BuildChapterSceneUI()
        {
            ChapterSceneUIManager ui = Make("ChapterSceneUI").AddComponent<ChapterSceneUIManager>();
            ui.gameObject.AddComponent<Canvas>();
            ui.titleBg = Make("TitleBg", ui.transform);
            ui.currentChapterLabel = Label("ChapterLabel", ui.titleBg.transform);
            ui.currentLevel = Make("CurrentLevel", ui.titleBg.transform);
            ui.currentProgressLabel = Label("LevelLabel", ui.currentLevel.transform);
            ui.Buttons = new[]
            {
                Button("Home", ui.transform, ui.HomeBtnClicked, "Home").gameObject,
                Button("Return", ui.transform, ui.ReturnBtnClicked, "Back").gameObject,
            };
            return ui.gameObject;
        }
    }
}
