/*
 * Checks the coin shop and the super sale in two ways. ShopTests run a game process whose
 * purchases are refused, and read its dumps in order through Shows, one entry per "show" command.
 * ShopRuleTests work inside the booted game, calling GameLogic, Purchaser and SuperSaleManager
 * directly. They turn UnityPurchasing.Paid on so purchases succeed, then reset it and the save for
 * the tests that follow.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using ElbeLor.Pelnoro.Conf;
using ElbeLor.Pelnoro.Core;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    // Every `show` of the output, in order.
    public static string[] Shows(string output)
    {
        // Splitting on the start marker and skipping the first piece drops the text before the
        // first dump, and each piece is cut at its end marker. For "a--- show ---X--- end ---b---
        // show ---Y--- end ---" this gives X and Y; a piece with no end marker makes Substring
        // throw.
        return output.Split("--- show ---").Skip(1).Select(s => s.Substring(0, s.IndexOf("--- end ---"))).ToArray();
    }

    // A new process whose save is past the tutorials at that level, with 300 coins.
    public static GameProcess AtMenu(int level)
    {
        // The caller owns the returned process and disposes of it, as the tests do with using.
        GameProcess game = new GameProcess();
        UserDataStruct save = InProcessGame.At(level, 2);
        save.Coin = 300;
        save.RewardVideoTutorialFinished = true;
        game.Save = save;
        return game;
    }

    [Fact]
    public void ShopPurchaseIsRefusedAndClosingOffersAVideo()
    {
        using (GameProcess game = AtMenu(12))
        {
            // Four shows: 0 is the shop, 1 comes right after tapping the first pack, 2 comes a
            // second later, and 3 follows the second closing of the shop.
            string[] shows = Shows(game.Play("wait 5", "tap MainSceneUIManager.BtnShopClicked", "wait 1", "show",
                "tap ShopDlg.BtnBuyClicked 0", "show", "wait 1", "show",
                "tap InfoDlg.Close", "tap ShopDlg.CloseShopDlg", "tap MainSceneUIManager.BtnShopClicked", "tap ShopDlg.CloseShopDlg", "wait 1", "show"));
            // Dump lines are separated by \n, so each price is checked right after its coin count.
            Assert.Contains("Coins0: 200\nBuy0: $0.99\nCoins1: 600\nBuy1: $2.99", shows[0]);
            Assert.Contains("Coins4: 8000\nBuy4: $29.99\nNoAds: Remove ads $1.99", shows[0]);
            Assert.Contains("MaskDlg: Please wait", shows[1]);
            Assert.DoesNotContain("MaskDlg", shows[2]);
            Assert.Contains("dialog: InfoDlg", shows[2]);
            Assert.Contains("Info: The purchase did not go through.", shows[2]);
            // The refused purchase leaves the 300 coins unchanged, both on screen and in the save.
            Assert.Contains("coin: 300", shows[2]);
            Assert.Contains("dialog: RewardVideoDlg", shows[3]);
            Assert.DoesNotContain("dialog: ShopDlg", shows[3]);
            Assert.Equal(300, game.Save.Coin);
        }
    }

    [Fact]
    public void SuperSaleShowsItsPackAndItsPurchaseIsRefused()
    {
        // One level past the sale's start level, the first at which a won level starts the sale.
        using (GameProcess game = AtMenu(GameConfig.StartLevels[GameConfig.SuperSaleStartLevel] + 1))
        {
            string[] shows = Shows(game.Play("wait 5", "show", "tap MainSceneUIManager.BtnSuperSaleClicked", "wait 1", "show",
                "tap SuperSaleDlg.BtnBuyClicked", "wait 1", "show", "tap InfoDlg.Close", "tap SuperSaleDlg.BtnCloseClicked",
                "tap MainSceneUIManager.BtnShopClicked", "press BuySale", "wait 1", "tap InfoDlg.Close", "tap ShopDlg.CloseShopDlg", "wait 1", "show"));
            Assert.Contains("SuperSale: Sale", shows[0]);
            // The remaining time must read 02 or 03 hours, with any minutes and seconds.
            Assert.Matches(@"remainTm: 0[23]:\d\d:\d\d", shows[0]);
            Assert.Contains("Discount: 80%", shows[1]);
            Assert.Contains("Coins: 1000", shows[1]);
            Assert.Contains("Buy: $0.99", shows[1]);
            Assert.Contains("Info: The purchase did not go through.", shows[2]);
            // A try at the shop's sale row counts as a purchase: closing the shop offers no video.
            Assert.DoesNotContain("dialog: RewardVideoDlg", shows[3]);
            Assert.Equal(300, game.Save.Coin);
            // A refused purchase does not mark the sale pack as bought.
            Assert.False(game.Save.FreshManSalePurchased);
        }
    }
}

[Collection("InProcess")]
public class ShopRuleTests
{
    private readonly InProcessGame game;

    public ShopRuleTests(InProcessGame game)
    {
        this.game = game;
    }

    // A level won starts the sale (and holds back its interstitial for it) only past StartLevels[SuperSaleStartLevel].
    [Fact]
    public void LevelWinStartsTheSaleOnlyPastItsStartLevel()
    {
        // The start level itself is played, then the next one; only the second may start the sale.
        int start = GameConfig.StartLevels[GameConfig.SuperSaleStartLevel];
        foreach (int level in new[] { start, start + 1 })
        {
            game.PlayLevel(InProcessGame.At(level, 3));
            GameLogic.Instance.DisplayInterstitialAd();
            Assert.Equal(level > start, SuperSaleManager.IsShowSuperSale());
        }
    }

    [Fact]
    public void PaidPurchasesAddCoinsRemoveAdsAndEndTheSale()
    {
        UserData.Instance.SetUserData(InProcessGame.At(20, 2));
        UserDataStruct data = UserData.Instance.GetService();
        data.Coin = 100;
        data.SaleStartTimeStamp = DateTime.Now.Ticks;
        // Paid makes purchases succeed, and the finally block turns it off even if a purchase
        // throws, so later tests see refusals again.
        UnityPurchasing.Paid = true;
        try
        {
            Purchaser.Instance.BuyProduct(1);
            Purchaser.Instance.BuyProduct(5);
            Purchaser.Instance.BuyProduct(6);
        }
        finally
        {
            UnityPurchasing.Paid = false;
        }
        // Reloading from disk shows that each purchase was saved.
        UserData.Instance.SetUserData(null);
        UserData.Instance.Load();
        data = UserData.Instance.GetService();
        // Product 1 adds 600 coins and product 6, the sale pack, adds 1000; product 5 removes ads.
        Assert.Equal(100 + 600 + 1000, data.Coin);
        Assert.True(data.RemoveAdPurchased);
        Assert.True(data.FreshManSalePurchased);
        Assert.False(SuperSaleManager.IsShowSuperSale());
        // The spend is kept in cents: 299 + 199 + 99 = 597 for prices of $2.99, $1.99 and $0.99.
        Assert.Equal(299 + 199 + 99, data.MoneySpend);
        // A level-1 save is written back so later tests don't load this one's purchases.
        UserData.Instance.SetUserData(InProcessGame.At(1, 1));
        UserData.Instance.Save();
    }

    [Fact]
    public void SuperSaleRunsThenCoolsDownThenStartsAgain()
    {
        UserData.Instance.SetUserData(InProcessGame.At(20, 2));
        UserDataStruct data = UserData.Instance.GetService();
        // With no earlier sale, the first update starts one of type 0.
        SuperSaleManager.UpdateSuperSale();
        Assert.True(SuperSaleManager.IsShowSuperSale());
        Assert.Equal(0, data.SuperSaleType);

        // A start stamp one second past SuperSaleTime ends the sale, and after the two updates the
        // cooldown has a start stamp.
        data.SaleStartTimeStamp = DateTime.Now.AddSeconds(-SuperSaleConfig.SuperSaleTime - 1).Ticks;
        SuperSaleManager.UpdateSuperSale();
        SuperSaleManager.UpdateSuperSale();
        Assert.False(SuperSaleManager.IsShowSuperSale());
        Assert.NotEqual(0, data.SaleCDStartTimeStamp);

        // With the first sale bought and the cooldown run out, the next sale is of type 1 or 2 and
        // the cooldown stamp is cleared.
        data.FreshManSalePurchased = true;
        data.SaleCDStartTimeStamp = DateTime.Now.AddSeconds(-SuperSaleConfig.SuperSaleCDTime - 1).Ticks;
        SuperSaleManager.UpdateSuperSale();
        Assert.True(SuperSaleManager.IsShowSuperSale());
        Assert.Equal(0, data.SaleCDStartTimeStamp);
        Assert.InRange(data.SuperSaleType, 1, 2);

        // Each new sale logs the type it stored.
        TextWriter console = Console.Out;
        StringWriter log = new StringWriter();
        string stored = "";
        Console.SetOut(log);
        for (int i = 0; i < 8; i++)
        {
            // A zero start stamp makes each update start a new sale, which stores its type and
            // logs it.
            data.SaleStartTimeStamp = 0;
            SuperSaleManager.UpdateSuperSale();
            stored += data.SuperSaleType;
        }
        Console.SetOut(console);
        // The logged digits, in order, must equal the stored types: stored types 1, 2, 2 give
        // "122" on both sides.
        Assert.Equal(stored, string.Concat(Regex.Matches(log.ToString(), @"start super sale, type(\d)").Select(m => m.Groups[1].Value)));
    }
}
