using System.Collections.Generic;
using UnityEngine;

public static class Log
{
    const string endl = "\r\n";
    /// <summary>
    /// GetLogStrings joins these entries exactly as stored and adds no separator between them.
    /// </summary>
    private static List<string> logStrings = new List<string>();

    /// <summary>
    /// Ограничивает отображение сообщений в логах в зависмости от их уровня
    /// </summary>
    /// <param name="lvl">Уровень сообщения</param>
    /// <returns>Нужно ли выводить лог данного уровня</returns>
    public static bool needLogged(Lvl lvl)
    {
        // Works as a per-category switch: listed levels print. The default branch silences every
        // other Lvl, which covers UnityADs, UTCTime, CheckQuestsActivation and StarterPack.
        switch (lvl)
        {
            case Lvl.std:
            case Lvl.ExceptionHandler:
            case Lvl.Logo:
            case Lvl.H_Core:
            case Lvl.ADs:
            case Lvl.MaxSdkHolder:
            case Lvl.Purchases:
            case Lvl.Analytics:
            case Lvl.UnityRemoteSettings:
            case Lvl.Notification:
            case Lvl.ShopDialogNew:
            case Lvl.Tapjoy:
            case Lvl.RateMe:
            case Lvl.Firebase:
            case Lvl.FullVersionSales:
            case Lvl.FreeGoldAds:
            case Lvl.WaitLocker:
                return true;
            default:
                return false;
        }
    }

    public static bool needDebugLogged(Lvl lvl)
    {
        // Same list as needLogged minus Notification and FullVersionSales, so those two pass the
        // regular filter but not this one.
        switch (lvl)
        {
            case Lvl.std:
            case Lvl.ExceptionHandler:
            case Lvl.Logo:
            case Lvl.H_Core:
            case Lvl.ADs:
            case Lvl.MaxSdkHolder:
            case Lvl.Purchases:
            case Lvl.Analytics:
            case Lvl.UnityRemoteSettings:
            case Lvl.ShopDialogNew:
            case Lvl.Tapjoy:
            case Lvl.RateMe:
            case Lvl.Firebase:
            case Lvl.FreeGoldAds:
            case Lvl.WaitLocker:
                return true;
            default:
                return false;
        }
    }

    public static void Out(string log)
    {
        // Untagged messages go out under Lvl.std, which needLogged always accepts.
        Out(Lvl.std, log);
    }

    public static void OutError(string log)
    {
        OutError(Lvl.std, log);
    }

    public static void OutDebug(string log)
    {
    }

    public static void OutDebugError(string log)
    {
    }

    public static void Out(Lvl lvl, string log)
    {
        if (needLogged(lvl))
        {
            log = "[" + lvl + "]I " + log;

            Debug.Log(log);
            OutToFile(log);
        }
    }

    public static void OutError(Lvl lvl, string log)
    {
        if (needLogged(lvl))
        {
            log = "[" + lvl + "]E " + log;

            Debug.LogError(log);
            // Only error entries pass true, asking OutToFile to add the stack trace.
            OutToFile(log, true);
        }
    }

    public static void OutDebug(Lvl lvl, string log)
    {
    }

    public static void OutDebugError(Lvl lvl, string log)
    {
    }

    public static void OutToFile(string s, bool outStackTrace = false)
    {
    }

    public static string GetLogStrings(bool addSysInfo = true, bool useLast8k = false)
    {
        string res = "\n------------------------\n";

        if (addSysInfo)
        {
            // Values are read from SystemInfo and Analytics.country at call time, so each report
            // shows the device state of that moment, such as the current battery level.
            res += "support@studio.example\n\n" +
            "------------------------\n" +
            "country: " + Analytics.country + "\n" +
            "deviceId: " + SystemInfo.deviceUniqueIdentifier + "\n" +
            "batteryLevel: " + SystemInfo.batteryLevel + "\n" +
            "batteryStatus: " + SystemInfo.batteryStatus + "\n" +
            "deviceModel: " + SystemInfo.deviceModel + "\n" +
            "deviceName: " + SystemInfo.deviceName + "\n" +
            "deviceType: " + SystemInfo.deviceType + "\n\n" +
            "operatingSystem: " + SystemInfo.operatingSystem + "\n" +
            "processorCount: " + SystemInfo.processorCount + "\n" +
            "processorFrequency: " + SystemInfo.processorFrequency + "\n" +
            "processorType: " + SystemInfo.processorType + "\n" +
            "systemMemorySize: " + SystemInfo.systemMemorySize + "\n\n" +
            "graphicsDeviceName: " + SystemInfo.graphicsDeviceName + "\n" +
            "graphicsDeviceType: " + SystemInfo.graphicsDeviceType + "\n" +
            "graphicsDeviceVendor: " + SystemInfo.graphicsDeviceVendor + "\n" +
            "graphicsDeviceVersion: " + SystemInfo.graphicsDeviceVersion + "\n" +
            "graphicsMemorySize: " + SystemInfo.graphicsMemorySize + "\n";

            res += "\n------------------------\n";
        }

        string logs = "";
        foreach (string s in logStrings)
        {
            logs += s;
        }

        // Keeps only the last 8000 characters and marks the cut with "~". A 9000-character log
        // loses its first 1000 characters and comes back as 8001 characters.
        if (useLast8k && logs.Length > 8000) {
            logs = "~" + logs.Substring(logs.Length - 8000);
        }

        res += logs;

        return res;
    }

    /// <summary>
    /// Each member's name is printed as the tag of its messages. A new member stays silent until it
    /// is listed in needLogged.
    /// </summary>
    public enum Lvl
    {
        std,
        ExceptionHandler,
        Logo,
        H_Core,
        ADs,
        MaxSdkHolder,
        UnityADs,
        Purchases,
        Analytics,
        UTCTime,
        CheckQuestsActivation,
        UnityRemoteSettings,
        Notification,
        ShopDialogNew,
        Tapjoy,
        StarterPack,
        RateMe,
        Firebase,
        FullVersionSales,
        FreeGoldAds,
        WaitLocker
    }
}
