using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Core
{
    // SKELETON (issue 8 fills it): the achievements.
    public class AchievementManager
    {
        private static AchievementManager instance;

        public static AchievementManager Instance
        {
            get { return instance; }
        }

        public Dictionary<string, Dictionary<string, string>> CurrentAchievementInfos = new Dictionary<string, Dictionary<string, string>>();

        public static void Init()
        {
            instance = new AchievementManager();
        }

        public void AchievementProgressForward(int type, int amount) { }
        public int CheckAchievement() { return 0; }
        public void ClaimAchievement(string key) { }
        public void CheckAchievementProgressForPreviousVersion() { }
    }
}
