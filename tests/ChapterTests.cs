// The chapter scene: reached from the game's settings (after a chapter is won, see
// LevelTests), it lists the chapters' levels, replays an earlier level, refuses locked ones and
// goes back with the back key; in a level the back key opens the settings.
using System;
using System.Linq;
using ElbeLor.Pelnoro.Core;
using Xunit;

/// <summary>
/// Each test starts the player on a save at level 6 of chapter 2 with its tutorials done, then
/// reads the screens printed around chosen commands.
/// </summary>
public class ChapterTests
{
    // From the main menu to the chapter scene through the level's settings, then the commands.
    private static string[] InChapters(params string[] commands)
    {
        // The level's settings dialog is the way into the chapter scene; the waits let each scene
        // load.
        string[] start = { "wait 5", "press Play", "wait 2", "tap GameSceneUIManager.BtnSettingClicked", "wait 1", "tap GameSettingDlg.BtnChapterClicked", "wait 3" };
        return start.Concat(commands).ToArray();
    }

    private static string[] Before(string output, string command)
    {
        // Finds the echoed '> command' line and takes the last screen before its first occurrence.
        // A command absent from the output makes IndexOf return -1, and Substring then throws.
        return GameProcess.LastShow(output.Substring(0, output.IndexOf("> " + command)));
    }

    [Fact]
    public void LevelOfAWonChapterReplayed()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = new UserDataStruct { Level = 6, CurrentLevel = 6, Chapter = 2, CurrentChapter = 2, TutorialProgress = 7, RewardVideoTutorialFinished = true, ChapterTutorialFinished = true };
            // Opens the first chapter entry, replays level 3 by solving its three words, then Next
            // moves on to level 4.
            string output = game.Play(InChapters("show", "press 0", "wait 1", "show", "press 3", "wait 3", "swipe NO", "swipe ON", "swipe SON", "wait 4", "tap GameWinDlg.BtnNextClicked", "wait 3", "show"));
            string[] again = Before(output, "press 0");
            Assert.Contains("Badge: Cleared", again);
            Assert.DoesNotContain(again, l => l.StartsWith("TutorialChapter"));
            // Joined with '|', the list shows levels 1 and 2 solved ahead of level 3.
            Assert.Contains("1: Level 1|Solved: solved|2: Level 2|Solved: solved|3: Level 3", string.Join("|", Before(output, "press 3")));
            Assert.Contains("levelText: Level 4", GameProcess.LastShow(output));
            // Replaying an earlier level leaves the furthest level and chapter as they were.
            Assert.Equal(6, game.Save.Level);
            Assert.Equal(2, game.Save.Chapter);
        }
    }

    [Fact]
    public void LockedLevelsAndChaptersShowATipAndTheWayBack()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = new UserDataStruct { Level = 6, CurrentLevel = 6, Chapter = 2, CurrentChapter = 2, TutorialProgress = 7, RewardVideoTutorialFinished = true, ChapterTutorialFinished = true };
            // Presses locked level 7 and locked chapter 2. Escape twice brings up the game's
            // settings, from which Chapter and then Home lead back to the menu.
            string output = game.Play(InChapters("show", "press 7", "show", "wait 3", "press 2", "show", "wait 3", "key Escape", "wait 2",
                "key Escape", "show", "press Chapter", "wait 3", "show", "press Home", "wait 2", "show"));
            string[] before = Before(output, "press 7");
            Assert.Contains("scene: ChapterScene", before);
            string[] levelTip = Before(output, "press 2");
            // Sorting both sides compares the screens line for line regardless of print order, so
            // the tip must be the only line added.
            Assert.Equal(before.Append("infoBanner: Level locked. Continue your challenge now!").OrderBy(l => l), levelTip.OrderBy(l => l));
            // The first Escape comes right after pressing chapter 2, so this is that tip's screen.
            string[] chapterTip = Before(output, "key Escape");
            Assert.Equal(before.Append("infoBanner: Chapter locked. Please continue your challenge!").OrderBy(l => l), chapterTip.OrderBy(l => l));
            string[] settings = Before(output, "press Chapter");
            Assert.Contains("scene: GameScene", settings);
            Assert.Contains("dialog: GameSettingDlg", settings);
            Assert.Contains("scene: ChapterScene", Before(output, "press Home"));
            Assert.Contains("scene: MainScene", GameProcess.LastShow(output));
        }
    }
}
