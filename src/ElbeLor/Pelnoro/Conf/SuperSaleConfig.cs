using System.Collections.Generic;

namespace ElbeLor.Pelnoro.Conf
{
    public static class SuperSaleConfig
    {
        // How long a sale runs and the pause before the next one, in seconds.
        public static int SuperSaleTime = 10800;
        public static int SuperSaleCDTime = 86400;

        // One entry per sale type: the discount in percent, the coins and the price in cents.
        public static Dictionary<string, int>[] Sales =
        {
            new Dictionary<string, int> { { "discount", 80 }, { "num", 1000 }, { "price", 99 } },
            new Dictionary<string, int> { { "discount", 60 }, { "num", 2000 }, { "price", 299 } },
            new Dictionary<string, int> { { "discount", 50 }, { "num", 4000 }, { "price", 499 } },
        };
    }
}
