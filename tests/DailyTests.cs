// The daily challenge: today's puzzle with its butterflies, the daily scene and its bonus tiers.
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Runs the daily challenge in the player process. The expected answers come from today's dated
/// file under src/Resources/Challenges.
/// </summary>
public class DailyTests
{
    // A player past the daily gate, spin done.
    public static UserDataStruct Daily()
    {
        // Level 13 of chapter 3 with tutorials done; the daily button test also uses a level 11
        // save, which does not get the button.
        return new UserDataStruct { Level = 13, CurrentLevel = 13, Chapter = 3, CurrentChapter = 3, TutorialProgress = 7, RewardVideoTutorialFinished = true, Spinned = true };
    }

    private static string[] Answers()
    {
        string file = Path.Combine(GameProcess.Root, "src/Resources/Challenges", DateTime.Today.ToString("yyyyMMdd") + ".json");
        return JsonConvert.DeserializeObject<LevelData>(File.ReadAllText(file)).Answers;
    }

    private static string[] Rows(string[] show)
    {
        return show.Where(l => l.StartsWith("row:")).ToArray();
    }

    private static string Row(string word)
    {
        // Row("ALE") gives "row: A L E", the form of a fully found row.
        return "row: " + string.Join(" ", word.ToCharArray());
    }

    [Fact]
    public void FirstDailyGameWonWithItsStarsAndCoins()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = Daily();
            string[] answers = Answers();
            // The tutorial takes only the butterfly's word, each a star; after its Got it, every word is taken.
            string[] swipes = answers.Select(a => "swipe " + a).ToArray();
            // The swipes are played twice: once in the tutorial and again after Got it and a Hint.
            // Then come the win dialog, Home, and the daily button once more to see today's state.
            string output = game.Play(new[] { "wait 5", "press DailyChallenge", "wait 3", "show" }.Concat(swipes).Concat(new[] { "wait 2", "show", "press GotIt", "press Hint" })
                .Concat(swipes).Concat(new[] { "wait 4", "show", "tap DailyWinDlg.BtnContinueClicked", "wait 4", "press Home", "wait 3", "press DailyChallenge", "wait 3", "show", "quit" }).ToArray());

            // The tutorial screen after the first pass of swipes.
            string[] first = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press GotIt")));
            // The tutorial names the butterfly's word inside a color tag; the group keeps only the
            // word.
            string butterfly = Regex.Match(output, "Play the word <color=#0086eeff>(\\w+)</color>").Groups[1].Value;
            Assert.Contains(Row(butterfly), first);
            // The butterfly has moved on to a word not yet found.
            Assert.Contains(Rows(first), r => r.EndsWith(" (butterfly)") && r.Contains('_'));
            // The bar must equal the number of rows with no '_' left.
            Assert.Contains("dailyProgressBar: " + Rows(first).Count(r => !r.Contains('_')), first);
            // Each "Butterfly on" line records a placement, in order; the second must differ from
            // the first word once that word is found.
            string[] butterflies = Regex.Matches(output, "Butterfly on (\\w+)").Select(m => m.Groups[1].Value).ToArray();
            Assert.NotEqual(butterfly, butterflies[1]);

            Assert.Contains("dialog: DailyWinDlg", GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap DailyWinDlg"))));
            string[] scene = GameProcess.LastShow(output);
            Assert.Contains("scene: DailyScene", scene);
            Assert.Contains("TodayDone: Today's challenge is done", scene);
            Assert.DoesNotContain(scene, l => l.StartsWith("Play:"));

            UserDataStruct save = game.Save;
            // Every butterfly set down is collected, the last on the last word found; a word
            // without the butterfly gives no star, and the hint, which reveals nothing here, costs nothing.
            Assert.Equal(butterflies.Length, save.BeanNum);
            Assert.Contains("Stars: " + save.BeanNum, scene);
            // A new save starts with 200 coins, as the launch test shows, so the game must add
            // exactly 25.
            Assert.Equal(200 + 25, save.Coin);
            // Today's day of the month is recorded, for example 14 on the 14th.
            Assert.Equal(new[] { DateTime.Today.Day }, save.MonthlyProgress);
        }
    }

    [Fact]
    public void DailyButtonOnlyPastTheGateAndOnADayDoneShowsDailyComplete()
    {
        using (GameProcess game = new GameProcess())
        {
            UserDataStruct done = Daily();
            done.IfDailyCompleted = true;
            // Marks today done as a win leaves it: the flag plus today's day in MonthlyProgress.
            done.MonthlyProgress.Add(DateTime.Today.Day);
            game.Save = done;
            string output = game.Play("wait 5", "press DailyChallenge", "wait 1", "show", "press Ok", "press Play", "wait 2", "show");
            string[] show = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Ok")));
            Assert.Contains("dialog: DailyCompleteDlg", show);
            Assert.Contains("scene: MainScene", show);
            // No scene loads behind the dialog, so the menu's Play still answers once it closes.
            Assert.Contains("scene: GameScene", GameProcess.LastShow(output));

            // At level 11 the menu must show no daily button.
            game.Save = new UserDataStruct { Level = 11, CurrentLevel = 11, Chapter = 3, CurrentChapter = 3, TutorialProgress = 7, Spinned = true };
            Assert.DoesNotContain("DailyChallenge: Daily", GameProcess.LastShow(game.Play("wait 5", "show")));
        }
    }

    [Fact]
    public void QuitInADailyGameAndTheWordsAndButterflyComeBack()
    {
        using (GameProcess game = new GameProcess())
        {
            UserDataStruct save = Daily();
            save.IfDailyTutorialCompleted = true;
            game.Save = save;
            string[] answers = Answers();
            // Only the first answer is found before quitting, so the next start must rebuild the
            // rows from the save.
            game.Play("wait 5", "press DailyChallenge", "wait 3", "swipe " + answers[0], "wait 2", "quit");
            // The butterfly's word as saved at quitting; the rows after restart are checked
            // against it.
            string butterfly = game.Save.CurrentButterflyWord;

            string output = game.Play("wait 5", "press DailyChallenge", "wait 3", "show");
            // For answers ALE and LEAF, with ALE found and the butterfly on LEAF, the expected
            // rows are "row: A L E" and "row: _ _ _ _ (butterfly)".
            Assert.Equal(answers.Select(a => Row(a == answers[0] ? a : new string('_', a.Length)) + (a == butterfly ? " (butterfly)" : "")), Rows(GameProcess.LastShow(output)));
        }
    }

    [Fact]
    public void EscapeInDailySceneGoesHomeOnceItsTutorialIsDone()
    {
        using (GameProcess game = new GameProcess())
        {
            UserDataStruct save = Daily();
            save.IfFirstDailyGameCompleted = true;
            game.Save = save;
            // The first Escape meets the scene's tutorial and stays; after Got it, the second
            // returns to the menu.
            string output = game.Play("wait 5", "press DailyChallenge", "wait 3", "key Escape", "wait 2", "show", "press GotIt", "key Escape", "wait 2", "show");
            string[] tutorial = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press GotIt")));
            Assert.Contains("scene: DailyScene", tutorial);
            Assert.Contains("GotIt: Got it", tutorial);
            Assert.Contains("scene: MainScene", GameProcess.LastShow(output));
        }
    }
}

[Collection("InProcess")]
public class DailyRuleTests
{
    private readonly InProcessGame game;

    public DailyRuleTests(InProcessGame game)
    {
        this.game = game;
    }

    /// <summary>
    /// Gathers every Text with that name across the loaded roots, in the order they are walked, so
    /// the first entry belongs to the first tier.
    /// </summary>
    private static Text[] Tiers(string child)
    {
        return Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Text>()).Where(t => t.name == child).ToArray();
    }

    // Stars fill the tiers in order; a claimed tier no longer takes stars from the ones after it.
    [Fact]
    public void TierProgressAndWhatCanBeClaimed()
    {
        UserDataStruct data = DailyTests.Daily();
        data.IfDailyUITutorialCompleted = true;
        // With tiers of 5, 10, 15 and 20, 12 stars fill the first and put the remaining 7 in the
        // second.
        data.BeanNum = 12;
        UserData.Instance.SetUserData(data);
        SceneManager.LoadScene("DailyScene");
        Engine.Run(2);
        Assert.Equal(new[] { "5/5", "7/10", "0/15", "0/20" }, Tiers("ProgressText").Select(t => t.text));
        Image[] claims = Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Image>()).Where(i => i.name == "Claim").ToArray();
        // Only the filled first tier's Claim answers a press.
        Assert.Equal(new[] { true, false, false, false }, claims.Select(i => Engine.Press(i.gameObject)));

        Engine.Run(3);
        // The claim spent the tier's 5 stars (12 down to 7) and paid 30 coins on top of the new
        // save's 200.
        Assert.Equal(7, data.BeanNum);
        Assert.Equal(200 + 30, data.Coin);
        Assert.True(data.DailyBonusClaimed[0]);
        Assert.Equal(new[] { "Claimed" }, Tiers("FinishedLabel").Where(t => t.gameObject.activeInHierarchy).Select(t => t.text));
        // The labels read the same after the claim, though only 7 stars remain.
        Assert.Equal(new[] { "5/5", "7/10", "0/15", "0/20" }, Tiers("ProgressText").Select(t => t.text));
        data.BeanNum = 20;
        SceneManager.LoadScene("DailyScene");
        Engine.Run(2);
        // Tier 1 is claimed and keeps 5/5; of 20 stars, 10 fill tier 2 and 10 go to tier 3.
        Assert.Equal(new[] { "5/5", "10/10", "10/15", "0/20" }, Tiers("ProgressText").Select(t => t.text));

        // On this second visit the first visit's tiers are gone: tier 2 is paid once and only 4 tiers show.
        int coin = data.Coin;
        // The second Claim in the reloaded scene belongs to tier 2.
        Assert.True(Engine.Press(Engine.Roots.SelectMany(r => r.GetComponentsInChildren<Image>()).Where(i => i.name == "Claim").ElementAt(1).gameObject));
        Engine.Run(3);
        Assert.Equal(coin + 60, data.Coin);
        Assert.Equal(new[] { "5/5", "10/10", "10/15", "0/20" }, Tiers("ProgressText").Select(t => t.text));
    }

    [Fact]
    public void TodaysPuzzleFileIsNamedByTheDate()
    {
        string name = Functions.Instance.GetChallengeLevelFileName();
        Assert.Equal(DateTime.Today.ToString("yyyyMMdd"), name);
        Assert.NotNull(LevelManager.Instance.ReadDailyData(name));
        // A date without a puzzle file reads as null.
        Assert.Null(LevelManager.Instance.ReadDailyData("20261130"));
    }
}
