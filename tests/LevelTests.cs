/*
 * Runs the game as a separate process fed a script of commands, then checks two things: the dumps
 * each "show" writes into the combined output, and the save the process leaves in game.Save. To
 * find the dump taken at a given moment, the output is cut just before the echo of a later
 * command, such as "> swipe UP", and that prefix goes to GameProcess.LastShow. Setting game.Save
 * before Play seeds the starting save. Calling Play again on the same object starts the game anew
 * on the save the previous run left.
 */
using System;
using System.Linq;
using Xunit;

public class LevelTests
{
    [Fact]
    public void LevelWonAndTheNextLoaded()
    {
        using (GameProcess game = new GameProcess())
        {
            // The first CUP comes during the tutorial and is refused; UP and then CUP again fill
            // the level, and the next button loads level 2.
            string output = game.Play("wait 5", "swipe CUP", "show", "swipe UP", "wait 1", "swipe CUP", "wait 3", "show",
                "tap GameWinDlg.BtnNextClicked", "wait 2", "show");
            // IndexOf finds the echo of the first "swipe UP", so the prefix ends with the show
            // taken after the refused CUP; without that echo IndexOf returns -1 and Substring
            // throws.
            string[] refused = GameProcess.LastShow(output.Substring(0, output.IndexOf("> swipe UP")));
            // Both rows still blank shows the refused CUP was never placed on the board.
            Assert.Equal(new[] { "row: _ _", "row: _ _ _" }, Array.FindAll(refused, l => l.StartsWith("row:")));
            string[] won = GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap GameWinDlg")));
            Assert.Contains("dialog: GameWinDlg", won);

            string[] next = GameProcess.LastShow(output);
            Assert.Contains("levelText: Level 2", next);
            // Level 2's wheel holds T, A and C in this order, and its board has a third row of
            // three.
            Assert.Equal(new[] { "Letter: T", "Letter: A", "Letter: C" }, Array.FindAll(next, l => l.StartsWith("Letter:")));
            Assert.Equal(new[] { "row: _ _", "row: _ _ _", "row: _ _ _" }, Array.FindAll(next, l => l.StartsWith("row:")));
            Assert.Equal(2, game.Save.Level);
            // CUP, the coin word, counts once: the tutorial's refusal is not a find.
            Assert.Equal(1, game.Save.CoinWordsFound);
        }
    }

    [Fact]
    public void LastLevelOfAChapterPaysItsRewardAndOpensTheChapters()
    {
        using (GameProcess game = new GameProcess())
        {
            // A save at level 5 with the tutorials done (TutorialProgress 7) and no coin count
            // set.
            game.Save = new ElbeLor.Pelnoro.Core.UserDataStruct { Level = 5, CurrentLevel = 5, TutorialProgress = 7 };
            string output = game.Play("wait 5", "press Play", "wait 2", "swipe ATE", "swipe EAT", "swipe TEA", "wait 4", "show",
                "tap GameWinDlg.BtnNextClicked", "wait 6", "show");
            string[] won = GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap GameWinDlg")));
            Assert.Contains("ChapterRewardNum: +50", won);
            string[] chapters = GameProcess.LastShow(output);
            Assert.Contains("scene: ChapterScene", chapters);
            string list = string.Join("|", chapters);
            // Joining the lines with "|" lets one Contains check a run of consecutive lines in
            // order: chapter 1 cleared, chapter 2 at 0/10 with level 6 open and level 7 locked,
            // and chapter 3 locked.
            Assert.Contains("0: 1|ThemeText: Morning|LetterMaxText: 3 letters max|Badge: Cleared|1: 2|ThemeText: Garden|LetterMaxText: 4 letters max|ProgressText: 0/10|6: Level 6|7: Level 7|Lock: locked|8: Level 8", list);
            Assert.Contains("|15: Level 15|Lock: locked|2: 3|ThemeText: Seaside|LetterMaxText: 5 letters max|ProgressText: 0/15|Lock: locked|3: 4|ThemeText: Mountain", list);
            // The badge's animation ends in the chapter tutorial, which only lets the new level be played.
            Assert.Contains("TutorialChapter: Tap the new level to play on!", chapters);
            Assert.True(game.Save.ChapterTutorialFinished);
            // The three coin stars of TEA, then the chapter's reward.
            Assert.Equal(200 + 3 * 2 + 50, game.Save.Coin);
            Assert.Equal(2, game.Save.Chapter);
        }
    }

    [Fact]
    public void LastLevelPaysTheLastChapterRewardAndSaysMoreAreComing()
    {
        using (GameProcess game = new GameProcess())
        {
            // Level 50 of chapter 4, starting from 0 coins so the final total is only what this
            // level pays.
            game.Save = new ElbeLor.Pelnoro.Core.UserDataStruct { Level = 50, CurrentLevel = 50, Chapter = 4, CurrentChapter = 4, TutorialProgress = 7, RewardVideoTutorialFinished = true, Coin = 0 };
            // Each of the eight words becomes a "swipe WORD" command, and together they fill the
            // level.
            string[] swipes = Array.ConvertAll(new[] { "BIT", "RIM", "TIME", "TRIM", "MERIT", "TIMER", "TRIBE", "TIMBER" }, w => "swipe " + w);
            // After the win, the MoreComingDlg is closed with OK, which must lead back to the main
            // scene.
            string output = game.Play(new[] { "wait 5", "press Play", "wait 2" }.Concat(swipes)
                .Concat(new[] { "wait 4", "show", "tap GameWinDlg.BtnNextClicked", "wait 6", "show", "press OK", "wait 3", "show" }).ToArray());
            Assert.Contains("ChapterRewardNum: +200", GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap GameWinDlg"))));
            Assert.Contains("dialog: MoreComingDlg", GameProcess.LastShow(output.Substring(0, output.IndexOf("> press OK"))));
            Assert.Contains("scene: MainScene", GameProcess.LastShow(output));
            // The coin stars of the coin word, then the last chapter's reward.
            Assert.Equal(6 * 2 + 200, game.Save.Coin);
        }
    }

    [Fact]
    public void WordsFoundBeforeQuittingAreThereAfterARestart()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = new ElbeLor.Pelnoro.Core.UserDataStruct { Level = 7, CurrentLevel = 7, Chapter = 2, CurrentChapter = 2, TutorialProgress = 7 };
            // Only ALE is found before quitting; the next Play on the same object restarts the
            // game on the save this run left.
            game.Play("wait 5", "press Play", "wait 2", "swipe ALE", "wait 1", "quit");
            string[] resumed = GameProcess.LastShow(game.Play("wait 5", "press Play", "wait 3", "show"));
            // ALE fills the first row and the other rows are as before, so the found word came
            // back from the save.
            Assert.Equal(new[] { "row: A L E", "row: _ _ _", "row: _ _ _ _", "row: * * * *" }, Array.FindAll(resumed, l => l.StartsWith("row:")));
        }
    }
}
