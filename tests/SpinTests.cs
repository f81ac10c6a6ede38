// The daily spin: what the wheel draws is read from the game's log, then the claim is checked.
using System;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using Xunit;

public class SpinTests
{
    private static readonly string[] Spin = { "wait 5", "show", "tap DailySpinDlg.BtnClicked", "wait 7", "show", "press Claim", "wait 4", "show" };

    private static Match Drawn(string output)
    {
        return Regex.Match(output, @"The reward type is: (\d) ,reward amount is:(\d+)");
    }

    [Fact]
    public void SpinAboveTheSpinLevelPaysTheDrawnCoinsOnceADay()
    {
        using (GameProcess game = new GameProcess())
        {
            UserDataStruct save = InProcessGame.At(12, 2);
            save.RewardVideoTutorialFinished = true;
            game.Save = save;
            string output = game.Play(Spin);
            Assert.Contains("dialog: DailySpinDlg", GameProcess.LastShow(output.Substring(0, output.IndexOf("> tap"))));
            // Below level 50 the wheel only draws coins.
            Assert.Equal("0", Drawn(output).Groups[1].Value);
            int coins = int.Parse(Drawn(output).Groups[2].Value);
            string[] stopped = GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Claim")));
            Assert.Contains("Claim: Claim", stopped);
            Assert.Contains("info: You have earned " + coins + " coins.", stopped);
            string[] claimed = GameProcess.LastShow(output);
            Assert.DoesNotContain("dialog: DailySpinDlg", claimed);
            Assert.DoesNotContain("Spin: Spin", claimed);
            Assert.Equal(200 + coins, game.Save.Coin);

            save = game.Save;
            save.LastLoginTime = DateTime.Today.AddDays(-1).Ticks;
            game.Save = save;
            Assert.Contains("Spin: Spin", GameProcess.LastShow(game.Play("wait 5", "show")));
        }
    }

    [Fact]
    public void SpinAtLevelFiftyCanWinAHintDiscount()
    {
        using (GameProcess game = new GameProcess())
        {
            UserDataStruct save = InProcessGame.At(50, 4);
            save.RewardVideoTutorialFinished = true;
            // An earlier discount, run out: the wheel draws coins or that same discount. The engine's
            // seeded Random draws the discount on this start.
            save.HintDiscountAmount = 20;
            game.Save = save;
            // The spin button's handler after the claim, as on the next day in the same session: an unspun wheel.
            string output = game.Play(Spin.Concat(new[] { "tap MainSceneUIManager.BtnSpinClicked", "wait 1", "show", "press Close",
                "tap MainSceneUIManager.PlayBtnClicked", "wait 3", "show" }).ToArray());
            Assert.Contains("Spin: Spin", GameProcess.LastShow(output.Substring(0, output.IndexOf("> press Close"))));
            Assert.Equal("1 20", Drawn(output).Groups[1].Value + " " + Drawn(output).Groups[2].Value);
            Assert.Contains("HintPrice: " + GameConfig.Prices[GameConfig.HintPrice] * 80 / 100, GameProcess.LastShow(output));
            Assert.True(game.Save.Spinned);
            Assert.Equal(200, game.Save.Coin);
        }
    }
}
