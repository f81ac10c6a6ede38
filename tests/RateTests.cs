// The rate prompt at level 11 and its reward after coming back from the store or the mail.
using System;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using Xunit;

public class RateTests
{
    /// <summary>
    /// Each row gives the answer to HavingFunDlg, the choice in the dialog that follows, and the
    /// coins expected: rating or sending pays 50, cancelling pays nothing.
    /// </summary>
    [Theory]
    [InlineData("HavingFunDlg.BtnYesClicked", "RateDlg.BtnRateClicked", 50)]
    [InlineData("HavingFunDlg.BtnNoClicked", "ContactUsDlg.BtnSendClicked", 50)]
    [InlineData("HavingFunDlg.BtnYesClicked", "RateDlg.BtnCancelClicked", 0)]
    public void Level11PromptPaysOnceAfterResume(string answer, string choice, int reward)
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = SettingsTests.Player(11, 2);
            // The first pause and resume stand for coming back from the store or the mail; the
            // second pair checks that the claimed reward is not offered again.
            string output = game.Play("wait 5", "press Play", "wait 3", "show", "tap " + answer, "tap " + choice,
                "pause", "resume", "wait 1", "show", "tap RateRewardDlg.BtnClaimClicked", "wait 3", "pause", "resume", "wait 1", "show", "quit");
            Assert.Contains("dialog: HavingFunDlg", GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap Having"))));
            string[] back = GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap RateRewardDlg")));
            // The reward dialog is on screen after the return exactly when a reward is due.
            Assert.Equal(reward > 0, Array.IndexOf(back, "dialog: RateRewardDlg") >= 0);
            Assert.DoesNotContain("dialog: RateRewardDlg", GameProcess.LastShow(output));
            // The 200 coins the save held before the prompt, plus the reward paid once.
            Assert.Equal(200 + reward, game.Save.Coin);
        }
    }
}

/// <summary>
/// xUnit runs the tests of one collection one after another, never in parallel, which these tests
/// need since they change the game's shared singletons.
/// </summary>
[Collection("InProcess")]
public class RateRuleTests
{
    private readonly InProcessGame game;

    public RateRuleTests(InProcessGame game)
    {
        this.game = game;
    }

    // Level 11 the first time only; later the first level of a chapter, three days after the last prompt.
    [Fact]
    public void RatePromptAtLevel11OnceThenAtAChapterStartThreeDaysApart()
    {
        game.PlayLevel(InProcessGame.At(12, 2));
        UserDataStruct data = InProcessGame.At(11, 2);
        UserData.Instance.SetUserData(data);
        Assert.True(GameLogic.Instance.IsShowRate(11));
        Assert.True(GlobalVariables.RateOrMailTutorial);
        // With RateLevel at 11 the level-11 prompt counts as already given.
        data.RateLevel = 11;
        Assert.False(GameLogic.Instance.IsShowRate(11));

        int start = GameConfig.ChapterStartLevels[2];
        data.Level = start;
        // Four days since the last prompt is past the three-day gap, so the chapter's first level
        // shows it; the level after it doesn't, nor does the same level two days on.
        data.RateTimeStamp = DateTime.Now.AddDays(-4).Ticks;
        Assert.True(GameLogic.Instance.IsShowRate(start));
        Assert.False(GameLogic.Instance.IsShowRate(start + 1));
        data.RateTimeStamp = DateTime.Now.AddDays(-2).Ticks;
        Assert.False(GameLogic.Instance.IsShowRate(start));
        // A save at level 10 with no prompt stamp (-1) gets none at chapter 1's start.
        data.Level = 10;
        data.RateTimeStamp = -1;
        Assert.False(GameLogic.Instance.IsShowRate(GameConfig.ChapterStartLevels[1]));
        // The global flag is reset so later tests in the collection don't start with it on.
        GlobalVariables.RateOrMailTutorial = false;
    }
}
