// Stand-in for a local-notifications plugin (the device's scheduled reminders). A plain stand-in written from
// its caller in src (NotificationManager): it prints each call; the device would show the reminder at its time.
using System;
using UnityEngine;

public static class LocalNotifications
{
    public static void RequestPermission()
    {
        Debug.Log("Notifications: permission requested");
    }

    // A reminder with the id of one already scheduled replaces it.
    public static void Schedule(int id, string title, string text, DateTime fireTime)
    {
        Debug.Log("Notifications: scheduled #" + id + " for " + fireTime.ToString("yyyy-MM-dd HH:mm") + ": " + title + " - " + text);
    }

    public static void CancelAll()
    {
        Debug.Log("Notifications: all scheduled cancelled");
    }

    public static void ClearDelivered()
    {
        Debug.Log("Notifications: delivered cleared");
    }
}
