// Extra words: counted once when swiped, "already" when swiped again, and the full prize paid.
using Xunit;

public class ExtraWordTests
{
    [Fact]
    public void ExtraWordCountedOnceAndThePrizePaid()
    {
        using (GameProcess game = new GameProcess())
        {
            // Level 7's extra word LEA is the fifth of the five the first prize needs.
            game.Save = new ElbeLor.Pelnoro.Core.UserDataStruct { Level = 7, CurrentLevel = 7, Chapter = 2, CurrentChapter = 2,
                TutorialProgress = 7, FirstExtraWordTriggered = true, LevelExtraWordFound = 4 };
            string output = game.Play("wait 5", "press Play", "wait 3", "swipe LEA", "wait 2", "swipe LEA", "show",
                "wait 2", "press Prize", "wait 2", "show", "press Next", "wait 3", "quit");
            string[] again = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Prize")));
            Assert.Contains("infoBanner: You've found this extra word already!", again);
            string[] prize = GameProcess.LastShow(output);
            Assert.Contains("dialog: PrizeDlg", prize);
            Assert.Contains("rewardProgress: 5/5", prize);
            Assert.Contains("rewardCoinNum: +20", prize);

            Assert.Equal(new[] { "LEA" }, game.Save.FoundExtraWords);
            Assert.Equal(0, game.Save.LevelExtraWordFound);
            Assert.Equal(1, game.Save.ExtraWordLevel);
            Assert.Equal(200 + 20, game.Save.Coin);
        }
    }
}
