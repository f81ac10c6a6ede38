/*
 * Game tables. Prices and StartLevels are read through the index constants beside them; the
 * chapter tables hold one entry per chapter, and Configs.Init derives TotalChapter, TotalLevel and
 * ChapterStartLevels from ChapterLevelsNum.
 */
using System;

namespace ElbeLor.Pelnoro.Conf
{
    public static class GameConfig
    {
        // Indexes into Prices
        public static int StartCoin = 0;
        public static int LetterCoin = 1;
        public static int HintPrice = 2;
        public static int RewardVideoCoinNum = 3;
        public static int SendGiftReward = 4;
        public static int FacebookLoginReward = 5;
        public static int RewardUpdateCoinNum = 6;
        public static int[] Prices = { 200, 2, 25, 30, 20, 100, 50 };

        // Indexes into StartLevels, the level from which each feature starts
        public static int ExtraWordShowLevel = 0;
        public static int RewardVideoStartLevel = 1;
        public static int MinimumLevelOfSpin = 2;
        public static int InterstitialAd = 3;
        public static int SuperSaleStartLevel = 4;
        public static int MinimumLevelOfDaily = 5;
        public static int[] StartLevels = { 6, 8, 10, 12, 15, 12 };

        public static int RewardVideoLimit = 5;

        public static int[] ChapterLevelsNum = { 5, 10, 15, 20 };
        public static string[] ChapterThemes = { "Morning", "Garden", "Seaside", "Mountain" };
        public static int[] ChapterLettersNum = { 3, 4, 5, 6 };
        public static int[] ChapterRewards = { 50, 100, 150, 200 };

        public static int TotalChapter;
        public static int TotalLevel;
        public static int[] ChapterStartLevels;

        public static int GetLevelsNum(int chapter)
        {
            if (chapter < 0 || chapter >= ChapterLevelsNum.Length)
            {
                return 0;
            }
            return ChapterLevelsNum[chapter];
        }

        public static bool CheckIfFirstLevelOfChapter(int level)
        {
            return Array.IndexOf(ChapterStartLevels, level) >= 0;
        }
    }
}
