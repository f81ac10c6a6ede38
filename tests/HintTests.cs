// The game scene's hint and shuffle buttons: the hint paid or refused, its price with the spin's
// discount, and the shuffle reordering only the pan.
using System;
using System.Linq;
using ElbeLor.Pelnoro.Core;
using ElbeLor.Pelnoro.Core.UI;
using Xunit;

/// <summary>
/// Drives the hint and shuffle buttons in the player process, checking screens and the save after
/// each start.
/// </summary>
public class HintTests
{
    // Level 7: letters LAFE, answers ALE ELF FLEA LEAF; the hint reveals the first letter of ALE.
    private static UserDataStruct Level7(int coin)
    {
        // No discount fields are set, so the hint costs the full 25.
        return new UserDataStruct { Level = 7, CurrentLevel = 7, Chapter = 2, CurrentChapter = 2, TutorialProgress = 7, Coin = coin };
    }

    private static string[] Lines(string[] show, string prefix)
    {
        return Array.FindAll(show, l => l.StartsWith(prefix));
    }

    [Fact]
    public void HintPaidWithCoinsAndRefusedWithout()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = Level7(200);
            string[] paid = GameProcess.LastShow(game.Play("wait 5", "press Play", "wait 3", "press Hint", "wait 1", "show"));
            // The hint fills the first letter of the first row, ALE.
            Assert.Equal("row: A _ _", Lines(paid, "row:")[0]);
            // 200 - 25 = 175, and the use is counted.
            Assert.Equal(175, game.Save.Coin);
            Assert.Equal(1, game.Save.HintUsedCount);

            // With 10 coins, fewer than 25, the shop opens instead, and nothing is revealed or
            // charged.
            game.Save = Level7(10);
            string[] refused = GameProcess.LastShow(game.Play("wait 5", "press Play", "wait 3", "press Hint", "wait 1", "show"));
            Assert.Contains("dialog: ShopDlg", refused);
            Assert.Equal("row: _ _ _", Lines(refused, "row:")[0]);
            Assert.Equal(10, game.Save.Coin);
        }
    }

    [Fact]
    public void ShuffleChangesOnlyTheOrderOfThePanLetters()
    {
        using (GameProcess game = new GameProcess())
        {
            game.Save = Level7(200);
            string output = game.Play("wait 5", "press Play", "wait 3", "swipe ALE", "wait 2", "show", "press Shuffle", "wait 1", "show", "quit");
            string[] before = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Shuffle")));
            string[] after = GameProcess.LastShow(output);
            // The letter order must change; a shuffle that kept the same order would fail this.
            Assert.NotEqual(Lines(before, "Letter:"), Lines(after, "Letter:"));
            // Sorted, the letter lines match: the same letters, only reordered.
            Assert.Equal(Lines(before, "Letter:").OrderBy(l => l), Lines(after, "Letter:").OrderBy(l => l));
            // All other lines, including the found ALE row, stay as they were.
            Assert.Equal(before.Where(l => !l.StartsWith("Letter:")), after.Where(l => !l.StartsWith("Letter:")));
            Assert.Equal(200, game.Save.Coin);
            Assert.Equal(new[] { "ALE" }, game.Save.FilledWords);
        }
    }
}

/// <summary>
/// Reads the hint price in the in-process game for each discount case.
/// </summary>
[Collection("InProcess")]
public class HintPriceTests
{
    private readonly InProcessGame game;

    public HintPriceTests(InProcessGame game)
    {
        this.game = game;
    }

    // The spin's discount runs HintDiscountDuration seconds from HintDiscountInitTime; 100 is the
    // tutorial's free hint, whatever the time.
    [Theory]
    [InlineData(0, 0, 25, "25")]
    [InlineData(50, 60, 12, "12")]
    [InlineData(50, 7200, 25, "25")]
    [InlineData(100, 0, 0, "Free")]
    public void HintPriceWithAndWithoutDiscount(int discount, int secondsAgo, int price, string shown)
    {
        UserDataStruct data = InProcessGame.At(7, 2);
        data.HintDiscountAmount = discount;
        // Sets the start secondsAgo before now in ticks. The cases expect HintDiscountDuration to
        // lie between 60 and 7200 seconds, so 60 falls inside it and 7200 past it.
        data.HintDiscountInitTime = DateTime.Now.AddSeconds(-secondsAgo).Ticks;
        data.HintDiscountDuration = Constants.HintDiscountDuration;
        game.PlayLevel(data);
        // The label is read before the click: "12" for half of 25 and "Free" at 100.
        Assert.Equal(shown, GameSceneUIManager.Instance.hintPriceText.text);

        int coin = data.Coin;
        GameSceneUIManager.Instance.BtnHintClicked();
        // The charge matches the label: 25, 12 or 0 coins.
        Assert.Equal(coin - price, data.Coin);
    }
}
