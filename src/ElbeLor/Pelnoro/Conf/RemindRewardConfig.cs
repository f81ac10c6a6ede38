using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Conf
{
    public static class RemindRewardConfig
    {
        // Coins for a player who comes back after that many days away.
        public static Dictionary<int, int> RewardInfo = new Dictionary<int, int> { { 3, 50 }, { 7, 100 }, { 15, 200 } };
    }
}
