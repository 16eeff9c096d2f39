// The platform part of LocalNotification: no OS notification service is reached here, a notification is only logged.
public partial class LocalNotification
{
    public static void SendNotification(int id, long delayMs, string title, string message, bool sound, bool vibrate, bool lights)
    {
        lastMessageNotify = message;
        Log.Out(Log.Lvl.Notification, "notification " + id + " in " + delayMs + " ms: " + title + ": " + message);
    }
}
