/*
 * The reminders. While the player is away, the device holds one reminder for each day count of
 * RemindRewardConfig.RewardInfo, telling of the coins waiting; coming back after that many days
 * pays them (WelcomeBackDlg). They are handed over only while notifications are enabled.
 */
using System;
using System.Linq;
using ElbeLor.Pelnoro.Conf;

namespace ElbeLor.Pelnoro.Core
{
    public static class NotificationManager
    {
        // The most days of RewardInfo within the days away, or 0 when away fewer than the fewest.
        public static int GetNotificationRewardDay(int leaveDays)
        {
            return RemindRewardConfig.RewardInfo.Keys.Where(day => day <= leaveDays).DefaultIfEmpty(0).Max();
        }

        public static void RegisterForNotification()
        {
            LocalNotifications.RequestPermission();
        }

        public static void UnregisterAllNotifications()
        {
            LocalNotifications.CancelAll();
        }

        public static void ClearNotifications()
        {
            LocalNotifications.CancelAll();
            LocalNotifications.ClearDelivered();
        }

        public static void RegisterNotifications()
        {
            if (!UserData.Instance.GetService().NotificationEnabled)
            {
                return;
            }
            foreach (var reward in RemindRewardConfig.RewardInfo)
            {
                LocalNotifications.Schedule(reward.Key, "We miss you!", "Come back for " + reward.Value + " free coins.", DateTime.Now.AddDays(reward.Key));
            }
        }
    }
}
