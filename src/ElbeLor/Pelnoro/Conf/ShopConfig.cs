namespace ElbeLor.Pelnoro.Conf
{
    public static class ShopConfig
    {
        // One entry per coin pack: its coins and its price.
        public static int[] CoinNum = { 200, 600, 1300, 3000, 8000 };
        public static string[] CoinPrice = { "$0.99", "$2.99", "$5.99", "$12.99", "$29.99" };
    }
}
