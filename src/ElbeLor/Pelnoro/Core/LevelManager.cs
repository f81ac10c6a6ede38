/*
 * Reads level puzzles from JSON text assets under Resources and works out where a level sits in
 * the chapter list. The lazily created manager keeps the last LevelData it read in a public field,
 * and both read methods overwrite it. The chapter helpers step through chapters in order,
 * subtracting each chapter's level count from GameConfig until the level falls inside one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core {
    [System.Serializable]
    public class LevelData {
        public int CoinWord;
        public string BaseLetters;
        public string[] ExtraWords;
        public string[] Answers;
    }

    public class LevelManager :MonoBehaviour
    {
        private static LevelManager instance = null;
        public LevelData levelData;

        public static LevelManager Instance
        {
            get
            {
                if (instance == null)
                {
                    //创建新的GameObject
                    GameObject gameObj = new GameObject();
                    gameObj.name = "LevelManager";

                    instance = gameObj.AddComponent<LevelManager>();
                    DontDestroyOnLoad(gameObj);
                }
                return instance;
            }
        }

        private int[][] structBubbleMap;
        public int structBubbleMapSize;

        public int activeRow;

        private void Awake()
        {
            Debug.Log("Awake");
        }

        public LevelData ReadLevelData(int level)
        {
            Debug.Log("Read Level Data" + level);
            string url = "Levels/" + level.ToString();

            TextAsset data = Resources.Load(url) as TextAsset;
            levelData = JsonUtility.FromJson<LevelData>(data.text);
            // The level read here also becomes the user's CurrentLevel.
            UserData.Instance.GetService().CurrentLevel = level;
            return levelData;
        }

        public LevelData ReadDailyData(string level) {
            Debug.Log("Read Daily Challenge Data" + level);
            string url = "Challenges/" + level;
            TextAsset data = Resources.Load(url) as TextAsset;
            // Resources.Load gives null for a missing challenge, and reading data.text then
            // throws; the catch turns that into a null result that callers must check.
            try {
                levelData = JsonUtility.FromJson<LevelData>(data.text);
            } catch(System.NullReferenceException) {
                levelData = null;
            }
            return levelData;
        }

        /// <summary>
        /// True when every letter of wordStr can be taken from baseStr, with each base letter used
        /// at most once and matched case-sensitively; leftover letters do not change the result.
        /// Example: base "TEAS" and word "EAT" return true, but "SEES" fails on the second E.
        /// </summary>
        private bool IsWordFitBaseLetters(string baseStr, string wordStr)
        {
            char[] wordCharArray = wordStr.ToCharArray();

            ArrayList availableLetters = new ArrayList();
            foreach (char l in baseStr.ToCharArray())
            {
                availableLetters.Add(l);
            }

            bool isValid = true;
            foreach (char wordLetter in wordCharArray)
            {
                if (availableLetters.Contains(wordLetter))
                {
                    availableLetters.Remove(wordLetter);
                }
                else
                {
                    isValid = false;
                }
            }

            if (availableLetters.Count > 0 && isValid)
            {
                return true;
            }
            else if (availableLetters.Count == 0 && isValid)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Both sides are upper-cased, so "Tea" matches "TEA"; an empty list gives false.
        /// </summary>
        private bool IsWordInLib(string[] lib, string word)
        {
            foreach (string l in lib)
            {
                if (l.ToUpper() == word.ToUpper())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the 1-based chapter for an overall level. Example with chapters of 10 and 20
        /// levels: level 25 leaves 15 after chapter 1, then 15 - 20 &lt;= 0 returns 2; a level past
        /// every chapter returns -1.
        /// </summary>
        public int GetChapter(int level) {
            int currentLevel = level;
            for (int i = 0; i < GameConfig.TotalChapter; i++) {
                if ((currentLevel - GameConfig.GetLevelsNum(i)) <= 0) {
                    return i + 1;
                }
                currentLevel -= GameConfig.GetLevelsNum(i);
            }
            return -1;
        }

        /// <summary>
        /// Uses chapter only as the loop bound and returns the saved Level's position inside its
        /// own chapter. With chapters of 10 and 20 and Level 25, chapter 1 returns 15, while
        /// chapter 0 stops early and returns 0.
        /// </summary>
        public int GetChapterLevel(int chapter) {
            int currentLevel = UserData.Instance.GetService().Level;
            for (int i = 0; i <= chapter; i++) {
                if ((currentLevel - GameConfig.GetLevelsNum(i)) <= 0) {
                    return currentLevel;
                }
                currentLevel -= GameConfig.GetLevelsNum(i);
            }
            return 0;
        }
    }
}
