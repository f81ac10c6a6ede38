namespace ElbeLor.Pelnoro.Core
{
    // SKELETON (issue 8 fills it): the reminders.
    public static class NotificationManager
    {
        public static int GetNotificationRewardDay(int leaveDays) { return 0; }
        public static void RegisterForNotification() { }
        public static void UnregisterAllNotifications() { }
        public static void ClearNotifications() { }
        public static void RegisterNotifications() { }
    }
}
