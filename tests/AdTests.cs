/*
 * Checks the game's advertising from two sides. AdTests drives the built player through text
 * commands in a separate process and inspects what it prints and the save it leaves. AdRuleTests
 * calls the ad manager's singletons directly inside the shared in-process game. The reward video
 * test repeats one watch sequence up to the daily limit and adds up the coins each reward dialog
 * shows. The interstitial test plays the same home route twice, writing ad removal into the save
 * between the runs. The weights test points the ad manager at a local server's file and restores
 * both the address and the default weights afterwards.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using Xunit;

public class AdTests
{
    // The level's video button, until the day's last video has been watched.
    [Fact]
    public void RewardVideosPayTheShownCoinsUpToTheDailyLimit()
    {
        using (GameProcess game = ShopTests.AtMenu(9))
        {
            // One watch: open the offer, confirm it, print the reward dialog so its coin amount
            // can be read, then close it.
            string[] video = { "press RewardVideo", "wait 1", "tap RewardVideoDlg.BtnOkClicked", "wait 1", "show", "tap RewardVideoCoinDlg.BtnOkClicked", "wait 3" };
            // The level is entered once, then the watch repeats exactly RewardVideoLimit times,
            // then one final show follows. With a limit of 3 that gives three reward screens and
            // one screen after the limit.
            string[] commands = new[] { "wait 5", "press Play", "wait 3" }.Concat(Enumerable.Repeat(video, GameConfig.RewardVideoLimit).SelectMany(c => c))
                .Concat(new[] { "show" }).ToArray();
            string[] shows = ShopTests.Shows(game.Play(commands));
            int paid = 0;
            foreach (string show in shows.Take(GameConfig.RewardVideoLimit))
            {
                Assert.Contains("dialog: RewardVideoCoinDlg", show);
                // Reads the amount from a line such as 'RewardNum: +20', which adds 20. A screen
                // without that line leaves the group empty, so int.Parse throws and the test
                // fails.
                paid += int.Parse(Regex.Match(show, @"RewardNum: \+(\d+)").Groups[1].Value);
            }
            Assert.DoesNotContain("RewardVideo: Free coins", shows.Last());
            // The balance before the videos is taken as 300, so rewards of 20, 20 and 30 must
            // leave 370.
            Assert.Equal(300 + paid, game.Save.Coin);
            Assert.Equal(GameConfig.RewardVideoLimit, game.Save.RewardVideoWatchCount);
        }
    }

    [Fact]
    public void GoingHomeShowsAnInterstitialUnlessAdsWereRemoved()
    {
        // The start level comes from GameConfig's StartLevels entry for InterstitialAd rather than
        // a literal.
        using (GameProcess game = ShopTests.AtMenu(GameConfig.StartLevels[GameConfig.InterstitialAd]))
        {
            string[] home = { "wait 5", "tap MainSceneUIManager.PlayBtnClicked", "wait 3", "tap GameSceneUIManager.BtnSettingClicked", "tap GameSettingDlg.BtnHomeClicked", "wait 3" };
            string output = game.Play(home);
            Assert.Contains("Admob: banner shown", output);
            // The pattern accepts either of two providers for the interstitial.
            Assert.Matches("(Admob|AudienceNetwork): interstitial shown", output);

            // Save's getter deserializes a new object on every read, so setting
            // game.Save.RemoveAdPurchased directly would never reach the file; the copy is changed
            // and written back whole.
            UserDataStruct save = game.Save;
            save.RemoveAdPurchased = true;
            game.Save = save;
            // Each Play is a fresh start of the player on the same data folder, so it reads the
            // changed save.
            output = game.Play(home);
            Assert.DoesNotContain("do show banner", output);
            Assert.DoesNotContain("interstitial shown", output);
        }
    }

    [Fact]
    public void StartLevelIsRecordedByTheServer()
    {
        // Without this, Play would give the game its default loopback address on port 9.
        using (ServerProcess server = new ServerProcess())
        using (GameProcess game = ShopTests.AtMenu(12))
        {
            game.ServerUrl = server.Url;
            Assert.Contains("Successfully submitted start level data to server.", game.Play("wait 5", "tap Analysis.StartLevel 12", "wait 1"));
            // A single submission must leave exactly one line, '12', in the server's
            // level_enter.txt.
            Assert.Equal("12\n", File.ReadAllText(Path.Combine(server.Data, "level_enter.txt")));
        }
    }
}

/// <summary>
/// Shares the InProcess collection because it uses the in-process singletons and changes the static
/// Constants.GetAdWeightURL.
/// </summary>
[Collection("InProcess")]
public class AdRuleTests
{
    // The weights ElbeLorAdManager starts with.
    public const string DefaultWeights = "{'Banner':{'Admob':100,'Facebook':0},'Interstitial':{'Admob':50,'AppLovin':0,'Facebook':50,'UnityAds':0,'ChartBoost':0},"
        + "'RewardVideo':{'Admob':20,'AppLovin':20,'Facebook':0,'UnityAds':20,'ChartBoost':0}}";

    [Fact]
    public void ProvidersAreChosenByTheServersWeights()
    {
        // The address in use before the test, so the finally block can put it back for the other
        // tests in the collection.
        string url = Constants.GetAdWeightURL;
        using (ServerProcess server = new ServerProcess())
        {
            Constants.GetAdWeightURL = server.Url + "/ad_weight.json";
            try
            {
                // A loaded provider with all the weight is chosen; one never loaded gives way to the default, Admob.
                Weights(server, "{'Banner':{'Admob':0,'Facebook':100},'Interstitial':{'Admob':0,'AppLovin':0,'Facebook':0,'UnityAds':100,'ChartBoost':0},"
                    + "'RewardVideo':{'Admob':0,'AppLovin':0,'Facebook':100,'UnityAds':0,'ChartBoost':0}}");
                Assert.Same(FacebookAdManager.Instance, ElbeLorAdManager.Instance.GetBannerProvider());
                Assert.Same(UnityAdsManager.Instance, ElbeLorAdManager.Instance.GetInterstitialProvider());
                Assert.Same(AdmobManager.Instance, ElbeLorAdManager.Instance.GetRewardVideoProvider());
                // Weights with a section missing are not taken at all.
                Weights(server, "{'Banner':{'Admob':100,'Facebook':0}}");
                // Banner still returns the provider from the previous weights, so those weights
                // remain in force.
                Assert.Same(FacebookAdManager.Instance, ElbeLorAdManager.Instance.GetBannerProvider());
            }
            finally
            {
                // The defaults are served and fetched again before the address is reset, so later
                // tests start from the ad manager's usual choices.
                Weights(server, DefaultWeights);
                Constants.GetAdWeightURL = url;
            }
        }
    }

    /// <summary>
    /// Writes the weights where the server serves them and has the ad manager fetch them. The
    /// single quotes become double quotes, so a value must not contain a quote of its own.
    /// </summary>
    private static void Weights(ServerProcess server, string json)
    {
        File.WriteAllText(Path.Combine(server.Data, "ad_weight.json"), json.Replace('\'', '"'));
        ElbeLorAdManager.Instance.GetAdWeightData();
        // Runs the in-process game for half a second so the fetch started above can finish before
        // the caller checks providers.
        Engine.Run(0.5f);
    }
}
