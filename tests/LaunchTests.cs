/*
 * Starts the player twice on one empty data folder. The first start goes straight into level 1 and
 * writes the save; the second finds that save and opens the main menu with 200 coins.
 */
using System.IO;
using System.Text;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void FirstStartPlaysLevelOneAndTheNextOpensTheMenu()
    {
        using (GameProcess game = new GameProcess())
        {
            string[] level = GameProcess.LastShow(game.Play("wait 5", "show"));
            Assert.Contains("scene: GameScene", level);
            Assert.Contains("levelText: Level 1", level);
            Assert.Equal(new[] { "Letter: C", "Letter: U", "Letter: P" }, System.Array.FindAll(level, l => l.StartsWith("Letter:")));
            Assert.Equal(new[] { "row: _ _", "row: _ _ _" }, System.Array.FindAll(level, l => l.StartsWith("row:")));
            // The save's bytes read as ASCII must not contain the type name in plain text.
            Assert.DoesNotContain("UserDataStruct", Encoding.ASCII.GetString(File.ReadAllBytes(game.SavePath)));

            string[] menu = GameProcess.LastShow(game.Play("wait 5", "show"));
            Assert.Contains("scene: MainScene", menu);
            Assert.Contains("coin: 200", menu);
            Assert.Contains("Play: Play", menu);
        }
    }
}
