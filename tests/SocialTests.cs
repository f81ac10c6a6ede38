// The social login: the first bonus, a gift collected, the cloud restore, the ranking and the recover choice.
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using Facebook.Unity;
using UnityEngine;
using Xunit;

public class SocialTests
{
    // The account "Mia" (100): friends Ann (101), Bob (102), Cy (103), two invitable, gifts from Ann and Bob.
    public const string Account = "{ \"id\": \"100\", \"name\": \"Mia\", \"picture\": \"http://p/100\", \"friends\": ["
        + "{ \"id\": \"101\", \"name\": \"Ann\" }, { \"id\": \"102\", \"name\": \"Bob\" }, { \"id\": \"103\", \"name\": \"Cy\" } ],"
        + " \"invitable_friends\": [ { \"id\": \"i1\", \"name\": \"Dee\" }, { \"id\": \"i2\", \"name\": \"Eve\" } ],"
        + " \"apprequests\": [ { \"id\": \"r1\", \"from\": \"101\" }, { \"id\": \"r2\", \"from\": \"102\" } ] }";

    // The server stand-in with levels for Ann (30) and Bob (5).
    public static ServerProcess Server()
    {
        // The scores are sent before the server is returned, and Wait blocks until each request is
        // done, so every test starts with ids 101 and 102 ranked and 103 without a level.
        ServerProcess server = new ServerProcess();
        using (HttpClient client = new HttpClient())
        {
            client.GetStringAsync(server.Url + "/x/submit_score.php?id=101&level=30").Wait();
            client.GetStringAsync(server.Url + "/x/submit_score.php?id=102&level=5").Wait();
        }
        return server;
    }

    /// <summary>
    /// Each device points at the server's URL and reads the account from a file in its own data
    /// folder; a null save leaves the process's own starting save in place.
    /// </summary>
    private static GameProcess Device(ServerProcess server, UserDataStruct save)
    {
        GameProcess game = new GameProcess { ServerUrl = server.Url };
        game.FacebookFile = Path.Combine(game.Data, "account.json");
        File.WriteAllText(game.FacebookFile, Account);
        if (save != null)
        {
            game.Save = save;
        }
        return game;
    }

    private static UserDataStruct Menu(string facebookId = "")
    {
        // FacebookID "100" matches the account's id, so a save made with it counts as already
        // linked.
        return new UserDataStruct { Level = 12, CurrentLevel = 12, Chapter = 2, CurrentChapter = 2, TutorialProgress = 7, Spinned = true, FacebookID = facebookId };
    }

    [Fact]
    public void FirstLoginPaysTheBonusAndShowsFriendsAndGifts()
    {
        using (ServerProcess server = Server())
        using (GameProcess game = Device(server, Menu()))
        {
            // The login notice and its confirm come first, then the friend list and the invite
            // dialog, where SelectAll, i1 and SelectAll are pressed before sending.
            string output = game.Play("wait 5", "tap MainSceneUIManager.BtnFacebookClicked", "wait 1", "show",
                "tap LoginNoticeDlg.BtnConfirm", "wait 3", "tap MainSceneUIManager.BtnFriendsClicked", "wait 1", "show",
                "tap FriendListDlg.BtnInviteFriendsClicked", "press SelectAll", "press i1", "press SelectAll", "tap InviteFriendsDlg.BtnSendInvitationClicked", "quit");
            string[] login = GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap LoginNoticeDlg")));
            Assert.Contains("dialog: LoginNoticeDlg", login);
            // Behind the notice, the menu already swaps the login button for the friends button
            // and counts the two gift requests.
            Assert.Contains("LoginBonus: +100", login);
            Assert.Contains("Friends: Friends", login);
            Assert.DoesNotContain("Facebook: Facebook", login);
            Assert.Contains("MessageNum: 2", login);
            string[] friends = GameProcess.LastShow(output);
            // Names in ranking order: 101 at level 30, the player at 12, then 102 at 5; 103, with
            // no level, is not listed.
            Assert.Equal(new[] { "Name: Ann", "Name: Mia", "Name: Bob" }, friends.Where(l => l.StartsWith("Name:")));
            // The 200 starting coins plus the 100 login bonus.
            Assert.Equal(300, game.Save.Coin);
            Assert.Equal("100", game.Save.FacebookID);
            // Dee ticked alone, then all: both are invited.
            Assert.Equal(2, game.Save.FriendsInvited);
        }
    }

    // The menu's badge follows the inbox, and a collected gift stays collected on later starts.
    [Fact]
    public void CollectingAGiftPaysItAndLeavesTheOther()
    {
        using (ServerProcess server = Server())
        using (GameProcess game = Device(server, Menu("100")))
        {
            // r1 is the gift from 101 and r2 the gift from 102, collected one after the other.
            string output = game.Play("wait 5", "tap MainSceneUIManager.BtnFacebookClicked", "wait 1",
                "tap MainSceneUIManager.BtnInboxClicked", "wait 1", "press r1/Collect", "wait 2", "show", "press r2/Collect", "wait 2", "show");
            string[] inbox = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press r2")));
            // After r1 only the other sender's gift is listed; each gift adds 20 coins, taking 200
            // to 220 and then 240.
            Assert.Equal(new[] { "Name: Bob" }, inbox.Where(l => l.StartsWith("Name:")));
            Assert.Contains("coin: 220", inbox);
            Assert.Contains("MessageNum: 1", inbox);
            // With the inbox empty, the menu shows no message count at all.
            Assert.DoesNotContain(GameProcess.LastShow(output), l => l.StartsWith("MessageNum"));
            Assert.Equal(240, game.Save.Coin);

            // A restart on the same save finds no gifts, so a collected gift is not sent again,
            // and the coins stay at 240.
            string[] restarted = GameProcess.LastShow(game.Play("wait 5", "tap MainSceneUIManager.BtnInboxClicked", "wait 1", "show"));
            Assert.Contains("NoMessage: No gifts yet", restarted);
            Assert.DoesNotContain(restarted, l => l.StartsWith("MessageNum"));
            Assert.Equal(240, game.Save.Coin);
        }
    }

    [Fact]
    public void ANewDeviceRestoresTheCloudSave()
    {
        using (ServerProcess server = Server())
        {
            UserDataStruct played = Menu("100");
            played.Coin = 500;
            using (GameProcess first = Device(server, played))
            {
                // The first device logs in with a save at level 12 and 500 coins and is paused;
                // afterwards the server holds that save, as the second device's offer shows.
                first.Play("wait 5", "tap MainSceneUIManager.BtnFacebookClicked", "wait 1", "pause", "wait 1");
            }
            using (GameProcess device = Device(server, null))
            {
                // A first start without login gives the new device a save of its own, lower than
                // the cloud's.
                device.Play("wait 5", "quit");
                string output = device.Play("wait 5", "tap MainSceneUIManager.BtnFacebookClicked", "wait 1", "show",
                    "tap ForceRecoverDlg.SelectCloud", "wait 1", "quit");
                string[] offer = GameProcess.LastShow(output);
                Assert.Contains("dialog: ForceRecoverDlg", offer);
                Assert.Contains("CloudLevel: 12", offer);
                Assert.Contains("CloudCoins: 500", offer);
                // Choosing the cloud copy replaces the device's save with it.
                Assert.Equal(12, device.Save.Level);
                Assert.Equal(500, device.Save.Coin);
            }
        }
    }
}

// In the booted game, logged in as the test account with the server stand-in behind Constants.
[Collection("InProcess")]
public class SocialRuleTests : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own server seeded with the
    /// two scores and disposes of it in Dispose.
    /// </summary>
    private readonly ServerProcess server = SocialTests.Server();
    /// <summary>
    /// Every public string field of Constants whose value starts with "http" is an address to
    /// redirect.
    /// </summary>
    private readonly FieldInfo[] addresses = typeof(Constants).GetFields().Where(f => f.FieldType == typeof(string) && ((string)f.GetValue(null)).StartsWith("http")).ToArray();
    private readonly object[] saved;

    public SocialRuleTests()
    {
        // The original values, in the same order as addresses, for Dispose to put back.
        saved = addresses.Select(f => f.GetValue(null)).ToArray();
        foreach (FieldInfo f in addresses)
        {
            // Only the last path segment is kept: an address ending in "/submit_score.php" becomes
            // server.Url + "/x/submit_score.php", the path Server sends scores to.
            f.SetValue(null, server.Url + "/x/" + ((string)f.GetValue(null)).Split('/').Last());
        }
        // The SDK reads the test account from a file in the server's data folder.
        FB.AccountFile = Path.Combine(server.Data, "account.json");
        File.WriteAllText(FB.AccountFile, SocialTests.Account);
        FB.Init();
        // A level-12 save linked to id 100 is logged in, and one engine run lets the login finish
        // before the test body starts.
        UserData.Instance.SetUserData(InProcessGame.At(12, 2));
        UserData.Instance.GetService().FacebookID = "100";
        FacebookUtilities.Instance.LoginWithFacebook();
        Engine.Run(1);
    }

    public void Dispose()
    {
        // Logging out, closing the dialogs and restoring the addresses and the account file leave
        // the shared game as it was for the next test in the collection.
        FacebookUtilities.Instance.LogOutFacebook();
        DialogManager.Instance.CloseAllDialogs();
        for (int i = 0; i < addresses.Length; i++)
        {
            addresses[i].SetValue(null, saved[i]);
        }
        FB.AccountFile = null;
        server.Dispose();
    }

    [Fact]
    public void TheRankingPutsHigherLevelsFirstAndThoseWithoutLast()
    {
        // The player's level 12 is sent and given one run to arrive before the ranking is read.
        FacebookUtilities.Instance.SubmitCurrentLevel();
        Engine.Run(1);
        // The ranking is sorted by level from high to low; 103 has no level, prints with an empty
        // value and comes last.
        Assert.Equal(new[] { "101:30", "100:12", "102:5", "103:" },
            FacebookUtilities.Instance.sortedFriendsData.Select(p => p.Key + ":" + p.Value["level"]));

        // Shown again, each list is as high as before.
        DialogManager.Instance.ShowDialog("FriendListDlg");
        DialogManager.Instance.ShowDialog("InviteFriendsDlg");
        // Heights after the first opening are compared with those after the second, so a reopened
        // list must not grow.
        float friendsHeight = FriendListDlg.Instance.slideArea.GetComponent<RectTransform>().sizeDelta.y;
        float invitableHeight = InviteFriendsDlg.Instance.slideArea.GetComponent<RectTransform>().sizeDelta.y;
        DialogManager.Instance.ShowDialog("FriendListDlg");
        DialogManager.Instance.ShowDialog("InviteFriendsDlg");
        Assert.Equal(friendsHeight, FriendListDlg.Instance.slideArea.GetComponent<RectTransform>().sizeDelta.y);
        Assert.Equal(invitableHeight, InviteFriendsDlg.Instance.slideArea.GetComponent<RectTransform>().sizeDelta.y);
    }

    [Fact]
    public void TheCloudSaveIsOfferedOnlyWhenItDiffers()
    {
        // Saving and one run make the cloud copy equal to the local save, so fetching it offers
        // neither dialog.
        UserData.Instance.Save();
        Engine.Run(1);
        FacebookUtilities.Instance.GetAllData();
        Engine.Run(1);
        Assert.False(IsShown("RecoverDlg") || IsShown("ForceRecoverDlg"));

        // A local save at level 1, below the cloud's 12, brings up the forced recover dialog.
        UserData.Instance.SetUserData(InProcessGame.At(1, 1));
        FacebookUtilities.Instance.GetAllData();
        Engine.Run(1);
        Assert.True(IsShown("ForceRecoverDlg"));
        Assert.Equal("12", ForceRecoverDlg.Instance.cloudLevelText.text);
        ForceRecoverDlg.Instance.Close();

        // A local save at level 20, above the cloud's, brings up the recover dialog instead;
        // keeping the local copy leaves level 20 and marks the data as recovered.
        UserData.Instance.SetUserData(InProcessGame.At(20, 2));
        FacebookUtilities.Instance.GetAllData();
        Engine.Run(1);
        Assert.True(IsShown("RecoverDlg"));
        Assert.Equal("12", RecoverDlg.Instance.cloudLevelText.text);
        RecoverDlg.Instance.SelectLocal();
        Assert.Equal(20, UserData.Instance.GetService().Level);
        Assert.True(UserData.Instance.GetService().RecoveredData);
    }

    private static bool IsShown(string dialog)
    {
        // A dialog counts as shown when its instance in DialogManager is active.
        return DialogManager.Instance.dialogInstances[dialog].activeSelf;
    }
}
