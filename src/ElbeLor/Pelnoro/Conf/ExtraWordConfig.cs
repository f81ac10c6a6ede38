/*
 * The extra-word prize: how many extra words fill the prize at each prize level, and the coins it
 * pays. Both grow with the level.
 */
namespace ElbeLor.Pelnoro.Conf
{
    public static class ExtraWordConfig
    {
        public static int GetRequiredWord(int extraWordLevel)
        {
            return 5 + 2 * extraWordLevel;
        }

        public static int GetReward(int extraWordLevel)
        {
            return 20 + 10 * extraWordLevel;
        }
    }
}
