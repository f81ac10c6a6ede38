// The achievements: the dialog, the red dot and the claim through the player; the chains in-process.
using System.Linq;
using ElbeLor.Pelnoro.Core;
using Xunit;

public class AchievementTests
{
    [Fact]
    public void ReachedAchievementShowsTheRedDotAndItsClaimPaysAndMovesOn()
    {
        using (GameProcess game = new GameProcess())
        {
            UserDataStruct save = InProcessGame.At(12, 2);
            save.RewardVideoTutorialFinished = true;
            save.Spinned = true;
            game.Save = save;
            // Play returns what the process printed, with each command echoed after "> ", which
            // the Substring calls below cut on to pick out one show.
            string output = game.Play("wait 5", "show", "tap MainSceneUIManager.BtnAchievementClicked", "wait 1", "show",
                "press 101/Body/Reward", "wait 4", "show");
            // Cut before the tap, the last show is the first one, taken on the main screen before
            // the dialog opens.
            Assert.Contains("RedPoint: !", GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap"))));
            // Cut before the press, the last show is the one taken with the dialog open, before
            // the claim.
            string[] listed = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press")));
            Assert.Equal(Constants.TotalAchievementTypes, listed.Count(l => l.StartsWith("Name: ")));
            // Eleven levels passed, of the first level achievement's five.
            Assert.Contains("ProgressText: 11/5", listed);
            // Kept for after the level, where its found count is the base that the two new words
            // add to.
            string wordProgress = listed.First(l => l.EndsWith("/20"));
            string[] claimed = GameProcess.LastShow(output);
            Assert.DoesNotContain("Name: Beginner", claimed);
            Assert.Contains("Name: Explorer", claimed);
            Assert.Contains("ProgressText: 11/10", claimed);
            Assert.Equal(220, game.Save.Coin);

            game.Play("wait 5", "press Play", "wait 3", "swipe HOE", "swipe SHE", "wait 2");
            // With wordProgress "ProgressText: 3/20", splitting on space and slash gives
            // ProgressText:, 3 and 20; 3 plus the two words swiped above gives 5, so
            // "ProgressText: 5/20" is expected.
            int found = int.Parse(wordProgress.Split(' ', '/')[1]) + 2;
            Assert.Contains("ProgressText: " + found + "/20", GameProcess.LastShow(game.Play("wait 5", "tap MainSceneUIManager.BtnAchievementClicked", "wait 1", "show")));
        }
    }
}

/// <summary>
/// Tests in one xUnit collection don't run in parallel with each other, which matters here because
/// the test sets the shared UserData and AchievementManager instances.
/// </summary>
[Collection("InProcess")]
public class AchievementChainTests
{
    [Fact]
    public void EachTypeOffersItsFirstUnclaimedEntryAndAClaimMovesItOn()
    {
        UserDataStruct data = InProcessGame.At(3, 1);
        // With 101 and 102 already claimed, the level chain's first unclaimed entry is 103, as
        // asserted below.
        data.FinishedAchievements.AddRange(new[] { "101", "102" });
        data.HintUsedCount = 4;
        UserData.Instance.SetUserData(data);
        AchievementManager.Init();
        AchievementManager manager = AchievementManager.Instance;
        Assert.Equal(Constants.TotalAchievementTypes, manager.CurrentAchievementInfos.Values.Select(info => info["TYPE"]).Distinct().Count());
        Assert.Contains("103", manager.CurrentAchievementInfos.Keys);
        Assert.Equal(0, manager.CheckAchievement());

        // An older save: the words of the levels passed and the hints used count.
        manager.CheckAchievementProgressForPreviousVersion();
        Assert.Equal(2 + 3, data.WordsFound);
        Assert.Equal(4, data.HintUsed);
        Assert.True(data.GetUpdatedUsersAchievement);
        // Five words plus 15 make 20, the word target seen in the other test, and with one more
        // hint the test expects two entries ready to claim.
        manager.AchievementProgressForward(Constants.TypeWordFound, 15);
        manager.AchievementProgressForward(Constants.TypeHintUsed, 1);
        Assert.Equal(2, manager.CheckAchievement());

        manager.ClaimAchievement("201");
        Assert.Contains("202", manager.CurrentAchievementInfos.Keys);
        Assert.DoesNotContain("201", manager.CurrentAchievementInfos.Keys);
        Assert.Equal(1, manager.CheckAchievement());
        manager.ClaimAchievement("103");
        manager.ClaimAchievement("104");
        // The last of its chain: the level type has nothing left.
        Assert.DoesNotContain(manager.CurrentAchievementInfos.Values, info => info["TYPE"] == "0");
        // Claims are appended in the order they were made, after the two the save already had.
        Assert.Equal(new[] { "101", "102", "201", "103", "104" }, data.FinishedAchievements);
    }
}
