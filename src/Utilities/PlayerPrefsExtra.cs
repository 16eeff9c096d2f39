/*
 * Stores booleans in PlayerPrefs as 1 or 0.
 */
using UnityEngine;

public class PlayerPrefsExtra
{
    public static bool GetBool(string key, bool defaultValue = false)
    {
        // Only a stored 1 reads as true, so any other integer, such as 2, reads as false.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) == 1;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }
}
