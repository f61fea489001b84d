// Stand-in for the push notification service (a server, not rebuilt): the tags sent to it are printed,
// and the host raises the notification the player opens, with the data it carries (a reward's key and amount).
using System;
using UnityEngine;

public static class PushService
{
    /// <summary>Raised when the player opens a notification: its reward key and amount.</summary>
    public static event Action<string, int> NotificationOpened;

    public static void SendTag(string tag)
    {
        Debug.Log("[Push] tag sent: " + tag);
    }

    /// <summary>For the host: the player opens a notification carrying this reward.</summary>
    public static void OpenNotification(string rewardKey, int rewardValue)
    {
        if (NotificationOpened != null)
            NotificationOpened(rewardKey, rewardValue);
    }
}
