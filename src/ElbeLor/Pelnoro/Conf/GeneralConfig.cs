namespace ElbeLor.Pelnoro.Conf
{
    public static class GeneralConfig
    {
        // Compared with the version the server reports and stored in the save.
        public static int Version = 10;
        public static string PackageName = "com.elbelor.pelnoro";
        public static string UmengAppKey = "umeng-app-key";
        public static string Channel = "GooglePlay";
    }
}
