using System.Collections.Generic;
using UnityEngine;

namespace ElbeLor.Pelnoro.Conf
{
    public static class DailySpinConfig
    {
        public static int SpinRewardCoin = 0;
        public static int SpinRewardHintDiscount = 1;

        // One entry per wheel slot; "index" is the slot's position, "num" the coins or the hint
        // discount in percent (one that leaves a whole hint price, as the wheel shows it), "weight"
        // its chance.
        public static Dictionary<string, int>[] Rewards =
        {
            new Dictionary<string, int> { { "index", 0 }, { "type", 0 }, { "num", 20 }, { "weight", 30 } },
            new Dictionary<string, int> { { "index", 1 }, { "type", 1 }, { "num", 60 }, { "weight", 10 } },
            new Dictionary<string, int> { { "index", 2 }, { "type", 0 }, { "num", 50 }, { "weight", 20 } },
            new Dictionary<string, int> { { "index", 3 }, { "type", 1 }, { "num", 20 }, { "weight", 15 } },
            new Dictionary<string, int> { { "index", 4 }, { "type", 0 }, { "num", 100 }, { "weight", 10 } },
            new Dictionary<string, int> { { "index", 5 }, { "type", 0 }, { "num", 30 }, { "weight", 15 } },
        };

        // Each slot's place on the wheel, and the wheel's angle in degrees that brings it to the top.
        public static Vector3[] RoulettePos =
        {
            new Vector3(0, 180, 0), new Vector3(156, 90, 0), new Vector3(156, -90, 0),
            new Vector3(0, -180, 0), new Vector3(-156, -90, 0), new Vector3(-156, 90, 0),
        };
        public static float[] RouletteAngles = { 0, 60, 120, 180, 240, 300 };
    }
}
