/*
 * The achievements. The table ships as Resources/Achievements: entries keyed by id, each with
 * TYPE (a Constants.Type* code), GOAL_NUM, NAME, DESCRIPTION, REWARD_NUM and ICON, where id + 1 is
 * the next entry of the same type. CurrentAchievementInfos holds, for each type, the first entry
 * the player has not claimed. The progress of a type is its counter in UserData; the level type
 * counts the levels passed.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace ElbeLor.Pelnoro.Core
{
    public class AchievementManager
    {
        private static AchievementManager instance;
        private Dictionary<string, Dictionary<string, string>> table;

        public static AchievementManager Instance
        {
            get { return instance; }
        }

        public Dictionary<string, Dictionary<string, string>> CurrentAchievementInfos = new Dictionary<string, Dictionary<string, string>>();

        // Run at start and again when a save is recovered, so the current entries follow its claims.
        public static void Init()
        {
            instance = new AchievementManager();
            instance.table = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(Resources.Load<TextAsset>("Achievements").text);
            foreach (var pair in instance.table.OrderBy(pair => int.Parse(pair.Key)))
            {
                if (!UserData.Instance.GetService().FinishedAchievements.Contains(pair.Key)
                    && !instance.CurrentAchievementInfos.Values.Any(info => info["TYPE"] == pair.Value["TYPE"]))
                {
                    instance.CurrentAchievementInfos.Add(pair.Key, pair.Value);
                }
            }
        }

        public void AchievementProgressForward(int type, int amount)
        {
            Counter(type) += amount;
        }

        // The number of current entries whose goal is reached (the red dot on the main menu).
        public int CheckAchievement()
        {
            return CurrentAchievementInfos.Values.Count(info => Progress(int.Parse(info["TYPE"])) >= int.Parse(info["GOAL_NUM"]));
        }

        // The coins are paid by the dialog's coin flight; here the entry is recorded and its type moves on.
        public void ClaimAchievement(string key)
        {
            Dictionary<string, string> info = CurrentAchievementInfos[key];
            UserData.Instance.GetService().FinishedAchievements.Add(key);
            CurrentAchievementInfos.Remove(key);
            string nextKey = (int.Parse(key) + 1).ToString();
            if (table.TryGetValue(nextKey, out var next) && next["TYPE"] == info["TYPE"])
            {
                CurrentAchievementInfos.Add(nextKey, next);
            }
            Debug.Log("Achievement claimed " + key);
        }

        // A save from before the achievements has no counters: fill those its own data can tell.
        public void CheckAchievementProgressForPreviousVersion()
        {
            UserDataStruct data = UserData.Instance.GetService();
            if (data.WordsFound == 0)
            {
                for (int level = 1; level < data.Level; level++)
                {
                    data.WordsFound += JsonUtility.FromJson<LevelData>(Resources.Load<TextAsset>("Levels/" + level).text).Answers.Length;
                }
            }
            if (data.HintUsed == 0)
            {
                data.HintUsed = data.HintUsedCount;
            }
            if (data.ConsecutiveLogin == 0)
            {
                data.ConsecutiveLogin = 1;
            }
            data.GetUpdatedUsersAchievement = true;
            UserData.Instance.Save();
        }

        private int Progress(int type)
        {
            return type == Constants.TypeLevel ? UserData.Instance.GetService().Level - 1 : Counter(type);
        }

        private ref int Counter(int type)
        {
            UserDataStruct data = UserData.Instance.GetService();
            if (type == Constants.TypeWordFound)
            {
                return ref data.WordsFound;
            }
            if (type == Constants.TypeHintUsed)
            {
                return ref data.HintUsed;
            }
            if (type == Constants.TypeCoinWordFound)
            {
                return ref data.CoinWordsFound;
            }
            if (type == Constants.TypeExtraWordFound)
            {
                return ref data.ExtraWordsFound;
            }
            if (type == Constants.TypeConsecutiveLogin)
            {
                return ref data.ConsecutiveLogin;
            }
            if (type == Constants.TypeGiftSent)
            {
                return ref data.GiftsSent;
            }
            return ref data.FriendsInvited;
        }
    }
}
