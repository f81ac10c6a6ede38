// A returning player: the welcome-back reward and the reminders, the update prompt and the update reward.
using System;
using System.IO;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using Xunit;

public class WelcomeBackTests
{
    [Fact]
    public void DaysAwayPayTheirRewardAndNoDaysAwayOpenNothing()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = InProcessGame.At(5, 1);
            Assert.Contains("Notifications: scheduled #3 for ", game.Play("wait 5", "quit"));
            UserDataStruct save = game.Save;
            // Taking one extra minute keeps the time away above three whole days.
            save.LastQuitTime = DateTime.Now.AddDays(-3).AddMinutes(-1).Ticks;
            game.Save = save;
            string output = game.Play("wait 5", "show", "tap WelcomeBackDlg.BtnOkClicked", "wait 4");
            string[] welcome = GameProcess.LastShow(output);
            Assert.Contains("dialog: WelcomeBackDlg", welcome);
            // The coins shown match the day-3 entry of RewardInfo.
            Assert.Contains("coinNum: +" + RemindRewardConfig.RewardInfo[3], welcome);
            Assert.Equal(200 + RemindRewardConfig.RewardInfo[3], game.Save.Coin);

            // UserDataStruct is copied out, changed and set back, so the change reaches the next
            // run.
            save = game.Save;
            save.NotificationEnabled = false;
            game.Save = save;
            output = game.Play("wait 5", "show");
            // With notifications turned off, a start opens no dialog and schedules nothing.
            Assert.DoesNotContain("dialog:", GameProcess.LastShow(output));
            Assert.DoesNotContain("Notifications: scheduled", output);
        }
    }

    [Theory]
    [InlineData(2, 0)]
    [InlineData(3, 3)]
    [InlineData(7, 7)]
    [InlineData(40, 15)]
    public void DaysAwayGiveTheMostRewardDaysWithin(int away, int day)
    {
        // The data shows the largest reward day at or below the days away: 2 gives 0, 3 gives 3, 7
        // gives 7 and 40 gives 15.
        Assert.Equal(day, NotificationManager.GetNotificationRewardDay(away));
    }

    [Fact]
    public void NewerVersionOnTheServerOpensTheUpdatePromptOnceADay()
    {
        using (ServerProcess server = new ServerProcess())
        {
            // Each force flag gets a fresh game process, but both use the same server.
            foreach (string force in new[] { "0", "1" })
            {
                using (GameProcess game = new GameProcess { ServerUrl = server.Url })
                {
                    // The reply is the version, a force flag and a note joined by '#', and the
                    // version is one above the game's own.
                    File.WriteAllText(Path.Combine(server.Data, "version.txt"), GeneralConfig.Version + 1 + "#" + force + "#New levels");
                    game.Save = InProcessGame.At(5, 1);
                    string[] prompt = GameProcess.LastShow(game.Play("wait 5", "show"));
                    Assert.Contains("dialog: UpdateDlg", prompt);
                    // Only the version that is not forced (force "0") shows a Later button.
                    Assert.Equal(force == "0", Array.IndexOf(prompt, "Later: Later") >= 0);
                    // A second start right after the first shows no prompt.
                    Assert.DoesNotContain("dialog: UpdateDlg", GameProcess.LastShow(game.Play("wait 5", "show")));
                }
            }
            // A reply that is no version (an error page) opens nothing, and the versions are still recorded.
            using (GameProcess game = new GameProcess { ServerUrl = server.Url })
            {
                // This text has no '#' parts and holds no version number.
                File.WriteAllText(Path.Combine(server.Data, "version.txt"), "Service unavailable");
                game.Save = InProcessGame.At(5, 1);
                Assert.DoesNotContain("dialog: UpdateDlg", GameProcess.LastShow(game.Play("wait 5", "show", "quit")));
                // Even with an unreadable reply, StartVersion is written as the game's current
                // version.
                Assert.Equal(GeneralConfig.Version, game.Save.StartVersion);
            }
        }
    }

    [Fact]
    public void SaveFromAnOlderVersionGetsTheUpdateRewardOnce()
    {
        using (GameProcess game = new GameProcess())
        {
            UserDataStruct save = InProcessGame.At(5, 1);
            // A previous version one below the current one is what triggers the reward.
            save.PreviousVersion = GeneralConfig.Version - 1;
            game.Save = save;
            string output = game.Play("wait 5", "show", "tap RewardUpdateDlg.BtnOkClicked", "wait 4");
            Assert.Contains("dialog: RewardUpdateDlg", GameProcess.LastShow(output));
            // The reward comes from Prices, read at the RewardUpdateCoinNum index.
            Assert.Equal(200 + GameConfig.Prices[GameConfig.RewardUpdateCoinNum], game.Save.Coin);
            Assert.Equal(GeneralConfig.Version, game.Save.PreviousVersion);
            Assert.DoesNotContain("dialog: RewardUpdateDlg", GameProcess.LastShow(game.Play("wait 5", "show")));
        }
    }
}
