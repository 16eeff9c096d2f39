/*
 * Static local-notification helpers: RequestPermission only sets a once-only static flag, and the
 * two TimeSpan overloads convert the delay to milliseconds and forward it to an overload taking an
 * id and a long delay.
 */
using System;
using UnityEngine;

public partial class LocalNotification
{
    static bool isRequested = false;
    public static void RequestPermission()
    {
        if (isRequested) return;

        isRequested = true; 
    }

    public static void SendNotification(TimeSpan delay, string title, string message,     bool sound = true, bool vibrate = true, bool lights = true)
    {
        var random = new System.Random();
        // The id is random and is not returned to the caller; fractional seconds are dropped
        // before scaling, so a 2.9 s delay becomes 2000 ms.
        SendNotification(random.Next(), (long) ((int) delay.TotalSeconds * 1000), title, message, sound, vibrate, lights);
    }

    public static void SendNotification(int id, TimeSpan delay, string title, string message,
        bool sound = true, bool vibrate = true, bool lights = true)
    {
        SendNotification(id, (long) ((int) delay.TotalSeconds * 1000), title, message, sound, vibrate, lights);
    }

    public static void CancelAllNotification()
    { 
    }
    public static void CancelNotification(int id)
    {
    }


    static string lastMessageNotify = "";
}
