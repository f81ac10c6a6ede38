// A new player's tutorials from level 2 to 6, each met once, and none after them.
using System;
using ElbeLor.Pelnoro.Core;
using Xunit;

public class TutorialTests
{
    // The last show before the first place the marker is met.
    private static string[] ShowBefore(string output, string marker)
    {
        // Output before the first echo of the marker is cut off, and the last show in that part is
        // returned; if the marker never appears, IndexOf gives -1 and Substring throws, so the
        // test fails there.
        return GameProcess.LastShow(output.Substring(0, output.IndexOf(marker)));
    }

    [Fact]
    public void NewPlayerMeetsEachTutorialOnceToTheEnd()
    {
        // Disposing at the end of the using block ends the game process, even when an assertion
        // throws.
        using (GameProcess game = new GameProcess())
        {
            // Level 1's tutorial is LevelTests' first level.
            game.Save = new UserDataStruct { Level = 2, CurrentLevel = 2, TutorialProgress = 2 };
            // Each "show" sits just before the command that ShowBefore searches for, so every
            // assertion below reads the screen as it was right before that step.
            string output = game.Play("wait 5", "press Play", "wait 2",
                "swipe AT", "swipe ACT", "swipe CAT", "wait 3", "tap GameWinDlg.BtnNextClicked", "wait 3",
                "show", "press BtnGotIt", "show", "press Hint", "wait 1", "show", "press BtnGotIt",
                "swipe NO", "swipe ON", "swipe SON", "wait 3", "tap GameWinDlg.BtnNextClicked", "wait 3",
                "swipe TO", "swipe POT", "swipe TOP", "wait 3", "show", "tap GameWinDlg.BtnNextClicked", "wait 3",
                "swipe ATE", "swipe EAT", "swipe TEA", "wait 3", "tap GameWinDlg.BtnNextClicked", "wait 4", "press 6", "wait 4",
                "swipe ROE", "show", "press BtnStepOne", "show", "press BtnStepTwo", "wait 2", "press Prize", "wait 1", "show",
                "press Close", "swipe ORE", "swipe ROSE", "swipe SORE", "wait 4", "tap GameWinDlg.BtnNextClicked", "wait 3", "show", "quit");

            // The two presses of BtnGotIt come after the level-2 win, so the first one closes the
            // Shuffle and Hint tutorial.
            Assert.Contains("Info: Stuck? Shuffle mixes the letters, and Hint reveals one.", ShowBefore(output, "> press BtnGotIt"));
            string[] freeHint = ShowBefore(output, "> press Hint");
            Assert.Contains("Info: Tap Hint to reveal a letter. This one is free!", freeHint);
            Assert.Contains("HintPrice: Free", freeHint);
            string[] coinWord = ShowBefore(output, "> swipe NO");
            Assert.Contains("Info: Find the word with the stars to earn a coin for each star.", coinWord);
            // After the free hint, the two-letter row shows its first letter and a blank, so
            // exactly one letter was revealed.
            Assert.Equal("row: N _", Array.Find(coinWord, l => l.StartsWith("row:")));
            // A level that passes with no tutorial shows no Info line at all.
            Assert.DoesNotContain(ShowBefore(output, "> swipe ATE"), l => l.StartsWith("Info:"));
            Assert.Contains("Info: You found an extra word! It is not in the rows, but it counts.", ShowBefore(output, "> press BtnStepOne"));
            Assert.Contains("Info: Extra words fill the prize box. Fill it to win coins.", ShowBefore(output, "> press BtnStepTwo"));
            // ROE was the only extra word so far, so the prize box holds one of its five.
            Assert.Contains("rewardProgress: 1/5", ShowBefore(output, "> press Close"));
            string[] level7 = GameProcess.LastShow(output);
            Assert.Contains("levelText: Level 7", level7);
            Assert.DoesNotContain(level7, l => l.StartsWith("Info:"));
            // The progress ends one past level 6, where the last tutorial was shown.
            Assert.Equal(7, game.Save.TutorialProgress);

            // The next start makes no tutorial manager, and an extra word still counts.
            output = game.Play("wait 5", "tap TutorialManager.ShowTutorial", "press Play", "wait 3", "swipe LEA", "wait 2", "quit");
            Assert.Contains("nothing to tap: TutorialManager.ShowTutorial", output);
            // The count of 2 is ROE from the first run plus LEA from this run.
            Assert.Equal(2, game.Save.LevelExtraWordFound);
        }
    }
}
