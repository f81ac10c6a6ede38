/*
 * Runs first at launch: derives the chapter tables of GameConfig from the number of levels in
 * each chapter, so that the first level of every chapter and the total follow the data.
 */
namespace ElbeLor.Pelnoro.Conf
{
    public static class Configs
    {
        public static void Init()
        {
            GameConfig.TotalChapter = GameConfig.ChapterLevelsNum.Length;
            GameConfig.ChapterStartLevels = new int[GameConfig.TotalChapter];
            GameConfig.TotalLevel = 0;
            for (int i = 0; i < GameConfig.TotalChapter; i++)
            {
                GameConfig.ChapterStartLevels[i] = GameConfig.TotalLevel + 1;
                GameConfig.TotalLevel += GameConfig.ChapterLevelsNum[i];
            }
        }
    }
}
