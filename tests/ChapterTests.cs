// Job tests of the chapter scene: reached after a chapter is won or from the game's settings, it
// lists the chapters and their levels, replays an earlier level and refuses locked ones.
using System;
using System.Linq;
using ElbeLor.Pelnoro.Core;
using Xunit;

public class ChapterTests
{
    // From the main menu to the chapter scene through the level's settings, then the commands.
    private static string[] InChapters(params string[] commands)
    {
        string[] start = { "wait 5", "press Play", "wait 2", "tap GameSceneUIManager.BtnSettingClicked", "wait 1", "tap GameSettingDlg.BtnChapterClicked", "wait 3" };
        return start.Concat(commands).ToArray();
    }

    private static string[] Before(string output, string command)
    {
        return GameProcess.LastShow(output.Substring(0, output.IndexOf("> " + command)));
    }

    [Fact]
    public void ChapterOneWonThenOneOfItsLevelsReplayed()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = new UserDataStruct { Level = 5, CurrentLevel = 5, TutorialProgress = 7, RewardVideoTutorialFinished = true };
            string[] commands = { "wait 5", "press Play", "wait 2", "swipe ATE", "swipe EAT", "swipe TEA", "wait 4",
                "tap GameWinDlg.BtnNextClicked", "wait 6", "show", "press 6", "wait 3" };
            string output = game.Play(commands);
            string[] won = Before(output, "press 6");
            Assert.Contains("scene: ChapterScene", won);
            string list = string.Join("|", won);
            Assert.Contains("0: 1|ThemeText: Morning|LetterMaxText: 3 letters max|Badge: Cleared|1: 2|ThemeText: Garden|LetterMaxText: 4 letters max|ProgressText: 0/10|6: Level 6|7: Level 7|Lock: locked|8: Level 8", list);
            Assert.Contains("|15: Level 15|Lock: locked|2: 3|ThemeText: Seaside|LetterMaxText: 5 letters max|ProgressText: 0/15|Lock: locked|3: 4|ThemeText: Mountain", list);
            // The badge's animation ends in the chapter tutorial, which only lets the new level be played.
            Assert.Contains("TutorialChapter: Tap the new level to play on!", won);
            Assert.True(game.Save.ChapterTutorialFinished);

            output = game.Play(InChapters("show", "press 0", "wait 1", "show", "press 3", "wait 3", "swipe NO", "swipe ON", "swipe SON", "wait 4", "tap GameWinDlg.BtnNextClicked", "wait 3", "show"));
            string[] again = Before(output, "press 0");
            Assert.Contains("Badge: Cleared", again);
            Assert.DoesNotContain(again, l => l.StartsWith("TutorialChapter"));
            Assert.Contains("1: Level 1|Solved: solved|2: Level 2|Solved: solved|3: Level 3", string.Join("|", Before(output, "press 3")));
            Assert.Contains("levelText: Level 4", GameProcess.LastShow(output));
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
            string output = game.Play(InChapters("show", "press 7", "show", "wait 3", "press 2", "show", "wait 3", "key Escape", "wait 2", "show",
                "tap GameSceneUIManager.BtnSettingClicked", "wait 1", "tap GameSettingDlg.BtnChapterClicked", "wait 3", "press Home", "wait 2", "show"));
            string[] before = Before(output, "press 7");
            Assert.Contains("scene: ChapterScene", before);
            string[] levelTip = Before(output, "press 2");
            Assert.Equal(before.Append("infoBanner: Level locked. Continue your challenge now!").OrderBy(l => l), levelTip.OrderBy(l => l));
            string[] chapterTip = Before(output, "key Escape");
            Assert.Equal(before.Append("infoBanner: Chapter locked. Please continue your challenge!").OrderBy(l => l), chapterTip.OrderBy(l => l));
            Assert.Contains("scene: GameScene", Before(output, "press Home"));
            Assert.Contains("scene: MainScene", GameProcess.LastShow(output));
        }
    }
}
