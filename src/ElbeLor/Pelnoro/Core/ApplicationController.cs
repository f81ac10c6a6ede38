namespace ElbeLor.Pelnoro.Core
{
    // SKELETON (issues 8 and 11 fill it): pause, resume and quit.
    public static class ApplicationController
    {
        public static void ProcessApplicationPause(bool isPause) { }
        public static void ProcessApplicationQuit() { }
        public static void ProcessApplicationFocus() { }
    }
}
