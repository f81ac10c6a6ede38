/*
 * Static fields shared across scenes for the life of the process; they start from their
 * initializers or defaults on each launch and are not saved. InitGame resets some of them, and its
 * version check sets ShowUpdate and ForceUpdate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElbeLor.GameEngine.Libs.Log;

public static class GlobalVariables 
{
    public static string switchSceneName;
    public static string fromScene;
    public static bool GameMasterCreated;
    public static bool FirstEnter;

    public static bool BannerActive;
    public static bool RateDisplayed;
    public static bool SuperSaleDisplayed;
    public static bool ShowUpdate;
    public static bool ForceUpdate;
    public static bool ShopRewardVideoDisplayed;
    public static int CurrWrongCombo;
    public static int CurrentLevelExtraWordFoundNum;
    public static int RewardRecallDay;
    public static bool RewardRecallReceived;
    /// <summary>
    /// Stays null until InitGame.Start creates it, so any code that uses it must run after that.
    /// </summary>
    public static Queue<string> DialogOpenList;
    public static bool ResumeFromDesktop = true;
    public static int TotalAnswersInLevel;
    public static string updateText;
    public static int GameType = 1;
    public static bool Purchasing;
    public static string Wintype = "Level";
    public static bool SwitchOutRate;
    public static bool RateOrMailTutorial;
    public static bool RateOrMailReward;
    public static bool CoinFlying;
    public static bool ShowingTutorial;
}
