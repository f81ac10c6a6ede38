// The back key on the main menu, in the shop, in a level and on the chapters.
using System;
using Xunit;

public class BackKeyTests
{
    [Fact]
    public void MainMenuAsksToQuitAndTheShopCloses()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = SettingsTests.Player(12, 2);
            string output = game.Play("wait 5", "key Escape", "show", "press No", "press Shop", "wait 1", "key Escape", "show");
            string[] quit = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press No")));
            Assert.Contains("dialog: QuitDlg", quit);
            Assert.Contains("Title: Quit the game?", quit);
            Assert.DoesNotContain("dialog: ShopDlg", GameProcess.LastShow(output));
        }
    }

    [Fact]
    public void InALevelItOpensTheSettingsForHomeOrTheChapters()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = SettingsTests.Player(12, 2);
            string output = game.Play("wait 5", "press Play", "wait 3", "key Escape", "show", "press Home", "wait 3", "show",
                "press Play", "wait 3", "key Escape", "press Chapter", "wait 3", "show", "key Escape", "wait 3", "show");
            string[] settings = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Home")));
            Assert.Contains("dialog: GameSettingDlg", settings);
            Assert.Contains("Chapter: Chapters", settings);
            Assert.Contains("scene: MainScene", GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Play", output.IndexOf("> press Home")))));
            Assert.Contains("scene: ChapterScene", GameProcess.LastShow(output.Substring(0, output.LastIndexOf("> key Escape"))));
            string[] back = GameProcess.LastShow(output);
            Assert.Contains("scene: GameScene", back);
            Assert.Contains("levelText: Level 12", back);
        }
    }
}
