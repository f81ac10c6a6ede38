/// <summary>
/// Shared constants: tip and game-mode codes, string event keys for EventManager, time conversions,
/// server endpoints and Graph API paths, and achievement type codes. The fields are static but not
/// readonly, so code can reassign them at run time.
/// </summary>
public static class Constants
{
    public static int TypeLevel;

    public static int TipFoundWord = 0;
    public static int TipFoundExtra = 1;
    public static int TipClickOnlyOne = 2;
    public static int TipChapterLocked = 3;
    public static int TipLevelLocked = 4;
    public static int FirstLoginBonusCoin = 500;

    /// <summary>
    /// Event names are compared as strings, so each must stay unique; WelcomeBackDlg listens on
    /// CoinFlyComplete.
    /// </summary>
    public static string FacebookStatusChanged = "1000";
    public static string UserDataChanged = "1001";
    public static string CollectFirstTimeBonus = "1002";
    public static string CoinFlyComplete = "1003";
    public static string ShareLinkSuccess = "1004";
    public static string ShareLinkFailed = "1005";
    public static string ButterflyFlyComplete = "1006";

    /// <summary>
    /// A DateTime tick is 100 nanoseconds, so dividing a tick difference by this value gives
    /// seconds; for example, 36,000,000,000 ticks / 10,000,000 = 3600 s, which is one
    /// HintDiscountDuration.
    /// </summary>
    public static int TicksToSeconds = 10000000;
    public static int HintDiscountDuration = 3600;


    public static int ThreeDaySecs = 259200;
    public static int OneDaySecs = 86400;
	
    public static string ContactUsEmail = "support@gamestudio.example";

    public static string SaveAllDataAddress = "http://www.gamestudio.example:801/wordsdom2/save_multi_data.php";
    /// <summary>
    /// The addresses that end in ? or = expect their query values to be appended directly.
    /// </summary>
    public static string SubmitScoreAddress = "http://www.gamestudio.example:801/wordsdom2/submit_score.php?";
    public static string GetDataAddress = "http://www.gamestudio.example:801/wordsdom2/get_data.php?id=";
    public static string GetRankList = "http://www.gamestudio.example:801/wordsdom2/get_rank.php?ids=";
    public static string GetVersionURL = "http://www.gamestudio.example:801/wordsdom2/get_new_version.php?";
    public static string GetFriendFbApiAddress = "me/friends?fields=picture, name";
    public static string GetMyFbDataAddress = "me?fields=picture,name";
    public static string GetInvitableFriendsAddress = "me/invitable_friends";
	
	public static string UploadLevelEnterURL = "http://203.0.113.10:801/wordsdom2/set_level_enter.php";

    public static string GetAdWeightURL = "http://www.gamestudio.example:801/wordsdom2/ad_weight.json";

    public static int NormalGame = 1;
    public static int DailyChallenge = 2;

    /// <summary>
    /// TypeLevel has no initializer, so it is 0; together with the codes 1 to 7 below, that makes
    /// eight codes, matching TotalAchievementTypes.
    /// </summary>
    public static int TotalAchievementTypes = 8;
    public static int RewardCombo = 5;

    public static int TypeWordFound = 1;
    public static int TypeHintUsed = 2;
    public static int TypeCoinWordFound = 3;
    public static int TypeExtraWordFound = 4;
    public static int TypeConsecutiveLogin = 5;
    public static int TypeGiftSent = 6;
    public static int TypeFriendInvited = 7;
}
