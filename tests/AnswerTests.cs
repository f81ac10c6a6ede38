/*
 * Tests answer handling on the in-process game by calling WordRegion.CheckAnswer directly, then
 * reading the shared UserData service and the on-screen text. Each test reloads the game scene on
 * its own save through PlayLevel before checking anything.
 */
using ElbeLor.Pelnoro.Core;
using UnityEngine;
using Xunit;

[Collection("InProcess")]
public class AnswerTests
{
    private readonly InProcessGame game;

    public AnswerTests(InProcessGame game)
    {
        this.game = game;
    }

    // Level 7: letters LAFE, answers ALE ELF FLEA LEAF (the coin word), extra word LEA.
    [Fact]
    public void RightWrongAndFoundAgain()
    {
        game.PlayLevel(InProcessGame.At(7, 2));

        WordRegion.Instance.CheckAnswer("FAE");
        // A wrong word turns the preview red and records nothing.
        Assert.Equal(new Color(0.9f, 0.2f, 0.2f, 1f), TextPreview.instance.text.color);
        Assert.Empty(UserData.Instance.GetService().FilledWords);

        WordRegion.Instance.CheckAnswer("ALE");
        Assert.Equal(new[] { "ALE" }, UserData.Instance.GetService().FilledWords);
        Assert.True(UserData.Instance.GetService().HasSavedProgress);

        WordRegion.Instance.CheckAnswer("ALE");
        Assert.True(InProcessGame.Shows("You've found this word already!"));
        Assert.Equal(new[] { "ALE" }, UserData.Instance.GetService().FilledWords);

        // A single letter is entered three times before the swipe hint is expected.
        for (int i = 0; i < 3; i++)
        {
            WordRegion.Instance.CheckAnswer("A");
        }
        Assert.True(InProcessGame.Shows("Swipe the letters!"));
    }

    [Fact]
    public void CoinWordStarsPayEachLetter()
    {
        game.PlayLevel(InProcessGame.At(7, 2));
        int coin = UserData.Instance.GetService().Coin;

        WordRegion.Instance.CheckAnswer("LEAF");
        Engine.Run(3);
        // LEAF has 4 letters at 2 coins each, so 8 are added; the three seconds let the payment
        // land.
        Assert.Equal(coin + 4 * 2, UserData.Instance.GetService().Coin);
        // Found again, the coin word counts once; the next level's rows (level 8: 3+4+4+4 cells) replace these.
        WordRegion.Instance.CheckAnswer("LEAF");
        Assert.Equal(1, UserData.Instance.GetService().CoinWordsFound);
        GameLogic.Instance.LoadLevel(8);
        Engine.Run(1);
        // 3+4+4+4 gives 15, so any cell left over from level 7 would raise the count.
        Assert.Equal(15, WordRegion.Instance.GetComponentsInChildren<Cell>().Length);
    }

    [Fact]
    public void StarsOnlyOnTheLevelNotYetPassed()
    {
        // The furthest level is 9 but level 7 is replayed, so the coin word's stars add nothing.
        UserDataStruct replay = InProcessGame.At(9, 2);
        replay.CurrentLevel = 7;
        game.PlayLevel(replay);
        int coin = UserData.Instance.GetService().Coin;

        WordRegion.Instance.CheckAnswer("LEAF");
        Engine.Run(3);
        Assert.Equal(coin, UserData.Instance.GetService().Coin);
    }
}
