/*
 * Helpers that parse decimal text whether it uses a comma or a point, and that build a
 * slash-separated hierarchy path for a transform.
 */
using System;
using UnityEngine;

public class CommonUtils
{
    public static float ParseFloat(string value)
    {
        string floatSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        // Both ',' and '.' become the current culture's separator. In a ',' culture, "1.5" turns
        // into "1,5" and parses as 1.5.
        value = value.Replace(",", floatSeparator).Replace(".", floatSeparator);
        return float.Parse(value);
    }

    public static double ParseDouble(string value)
    {
        string floatSeparator = System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
        value = value.Replace(",", floatSeparator).Replace(".", floatSeparator);
        return double.Parse(value);
    }

    public static string GetFullName(Transform obj)
    {
        string result = obj.name;
        // Walks up the parents and puts each name in front, so "Gun" under "Ship" under "Root"
        // gives "Root/Ship/Gun".
        for (Transform cur = obj.transform.parent; cur != null; cur = cur.parent)
        {
            result = cur.name + '/' + result;
        }
        return result;
    }
}
