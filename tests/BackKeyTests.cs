// The back key on the main menu and in the shop (in a level and on the chapters: ChapterTests).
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
}
