/*
 * What every scene does when the app goes to the background, comes back or quits: the data is
 * saved with the time the player left (TimeManager counts the days away from it) and the reminders
 * are handed to the device, to be cancelled on coming back. Coming back from the store or the mail
 * app after the rate prompt pays the rate reward once.
 */
using System;

namespace ElbeLor.Pelnoro.Core
{
    public static class ApplicationController
    {
        public static void ProcessApplicationPause(bool isPause)
        {
            if (isPause)
            {
                SaveQuitTime();
                return;
            }
            NotificationManager.UnregisterAllNotifications();
            if (GlobalVariables.RateOrMailReward)
            {
                GlobalVariables.RateOrMailReward = false;
                GlobalVariables.RateOrMailTutorial = false;
                DialogManager.Instance.ShowDialog("RateRewardDlg");
            }
            // Cleared while the game itself sends the player out (store, mail, an ad); back now.
            GlobalVariables.ResumeFromDesktop = true;
        }

        public static void ProcessApplicationQuit()
        {
            SaveQuitTime();
        }

        // Back on the main menu after a while away: a new day resets the daily things.
        public static void ProcessApplicationFocus()
        {
            Functions.Instance.CheckLoginTime();
        }

        private static void SaveQuitTime()
        {
            UserData.Instance.GetService().LastQuitTime = DateTime.Now.Ticks;
            UserData.Instance.Save();
            NotificationManager.RegisterNotifications();
        }
    }
}
