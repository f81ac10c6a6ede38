// The settings dialogs: the toggles kept and applied, how to play, contact us and rate us.
using System;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests
{
    // A player past the tutorials and today's spin, so the main menu opens on no dialog.
    public static UserDataStruct Player(int level, int chapter)
    {
        UserDataStruct data = InProcessGame.At(level, chapter);
        data.RewardVideoTutorialFinished = true;
        data.Spinned = true;
        data.LastLoginTime = DateTime.Today.Ticks;
        return data;
    }

    [Fact]
    public void SoundMusicAndNotificationOffAreKeptAfterARestart()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = Player(12, 2);
            // Each press turns one toggle off, and quitting ends the run so its save can be read
            // back.
            string output = game.Play("wait 5", "tap MainSceneUIManager.BtnSettingClicked", "press Sound", "press Music", "press Notification", "quit");
            Assert.Contains("sound effects muted True", output);
            Assert.Contains("music muted True", output);
            // Turning notifications off clears those already delivered, and none are scheduled
            // afterwards, not even at quit.
            Assert.Contains("Notifications: delivered cleared", output);
            Assert.DoesNotContain("Notifications: scheduled", output);
            Assert.False(game.Save.SoundEnabled || game.Save.MusicEnabled || game.Save.NotificationEnabled);

            // A second run on the same save mutes both sources again at start.
            string restart = game.Play("wait 5", "quit");
            Assert.Contains("sound effects muted True", restart);
            Assert.Contains("music muted True", restart);
        }
    }

    [Fact]
    public void HowToPlayPagesFromEitherSettingsDialog()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = Player(12, 2);
            // Left on the first page, then Next; after Close, Play enters a level, Escape opens
            // the level's settings, and How to Play gets one Next.
            string output = game.Play("wait 5", "tap MainSceneUIManager.BtnSettingClicked", "press HowToPlay", "press BtnLeft", "show",
                "press BtnNext", "show", "press Close", "press Play", "wait 3", "key Escape", "press HowToPlay", "press BtnNext", "show");
            // IndexOf finds the first BtnNext echo, so this prefix ends with the show taken after
            // BtnLeft, which kept page 1.
            string[] left = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press BtnNext")));
            Assert.Contains("dialog: HowToPlayDlg", left);
            Assert.Contains("Active: 1/3", left);
            Assert.Contains("Page1: Swipe across the letters to make a word.", left);
            string[] right = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Close")));
            Assert.Contains("Active: 2/3", right);
            Assert.DoesNotContain("Active: 1/3", right);
            string[] inLevel = GameProcess.LastShow(output);
            Assert.Contains("scene: GameScene", inLevel);
            // The in-level dialog starts from page 1 again, since a single Next lands on page 2 of
            // 3.
            Assert.Contains("Active: 2/3", inLevel);
        }
    }

    [Fact]
    public void ContactUsMailsTheVersionAndDeviceAndRateUsOpensTheStore()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = Player(12, 2);
            string output = game.Play("wait 5", "tap MainSceneUIManager.BtnSettingClicked", "press ContactUs", "press RateUs");
            // The output is split into lines and the mailto line for the contact address is picked
            // out.
            string mail = Array.Find(output.Split('\n'), l => l.StartsWith("OpenURL: mailto:" + Constants.ContactUsEmail + "?"));
            // The mail text is percent-encoded, %20 for each space and %3A for a colon, so this
            // reads "Game Version: 1.0"; no space may be written as "+".
            Assert.Contains("Game%20Version%3A%201.0", mail);
            Assert.Contains("Device%20Info%3A%20", mail);
            Assert.DoesNotContain("+", mail);
            // Rate Us opens the store page for the package name in GeneralConfig.
            Assert.Contains("OpenURL: market://details?id=" + GeneralConfig.PackageName, output);
        }
    }
}

/// <summary>
/// xUnit runs these tests one at a time with the others of the InProcess collection, since all of
/// them change the same singletons.
/// </summary>
[Collection("InProcess")]
public class SettingsRuleTests
{
    // What the process test of the main menu's toggles can't see: the toggles' sprites, and a click in the level's dialog.
    [Fact]
    public void BothSettingsDialogsShowTheSavedTogglesAndApplyAClick()
    {
        // The live data is changed before each dialog opens, and the sprites below show the flags
        // as read when the dialog is shown.
        UserDataStruct data = UserData.Instance.GetService();
        data.SoundEnabled = false;
        data.MusicEnabled = true;
        DialogManager.Instance.ShowDialog("MainSettingDlg");
        Assert.Equal("BtnSoundOff", Sprite(MainSettingDlg.Instance.soundBtn));
        Assert.Equal("BtnMusicOn", Sprite(MainSettingDlg.Instance.musicBtn));
        MainSettingDlg.Instance.BtnCloseClicked();

        data.SoundEnabled = true;
        DialogManager.Instance.ShowDialog("GameSettingDlg");
        Assert.Equal("BtnSoundOn", Sprite(GameSettingDlg.Instance.soundBtn));
        // One click turns music off in the data, mutes the music source and swaps the sprite; the
        // second click turns music back on.
        GameSettingDlg.Instance.BtnMusicClicked();
        Assert.False(data.MusicEnabled);
        Assert.True(AudioManager.Instance.musicSource.mute);
        Assert.Equal("BtnMusicOff", Sprite(GameSettingDlg.Instance.musicBtn));
        GameSettingDlg.Instance.BtnMusicClicked();
        GameSettingDlg.Instance.BtnCloseClicked();

        // The menu's sound toggle is saved at once, as its music toggle is (a killed app runs no quit).
        DialogManager.Instance.ShowDialog("MainSettingDlg");
        MainSettingDlg.Instance.BtnSoundClicked();
        MainSettingDlg.Instance.BtnCloseClicked();
        // Load reads the file, so a false here shows the sound click was saved at once.
        UserData.Instance.Load();
        Assert.False(UserData.Instance.GetService().SoundEnabled);
    }

    private static string Sprite(GameObject button)
    {
        return button.GetComponent<Image>().sprite.name;
    }
}
