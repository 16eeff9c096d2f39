/*
 * Substring test with a caller-chosen comparison, such as ignoring case.
 */
using System;
using UnityEngine;

public static class StringExtensions
{
    public static bool Contains(this string source, string toCheck, StringComparison comp)
    {
        return source.IndexOf(toCheck, comp) >= 0;
    }
}
