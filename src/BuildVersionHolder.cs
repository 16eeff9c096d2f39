/*
 * Keeps the build version in static state. Start, or GetBuildVersion while the value is still the
 * default, loads the build_ver text asset and logs it with the application version.
 */
using System;
using UnityEngine;

/// <summary>Для читаемости кода в логах.</summary>
public class BuildVersionHolder : MonoBehaviour
{
    private static string defaultVersion = "(0000)";
    private static string buildVersion = defaultVersion;
    private static bool isLoaded = false;

    public static bool IsLoaded()
    {
        return isLoaded;
    }

    public static string GetBuildVersion()
    {
        if (buildVersion == "(0000)") GetBuildVersionHolder();
        return buildVersion;
    }
   


    void Start()
    {
        GetBuildVersionHolder();
    }

    private static void GetBuildVersionHolder()
    {
        try
        {
            // A missing asset makes the cast yield null and .text throw, so isLoaded stays false
            // and a later GetBuildVersion call retries.
            buildVersion = (Resources.Load("build_ver") as TextAsset).text;
            isLoaded = true;
            Log.Out("[BuildVersion] " + Application.version + " " + buildVersion);
            

        }
        catch (Exception e)
        {
            Log.OutError(Log.Lvl.std, e.ToString());
        }
    }
}
