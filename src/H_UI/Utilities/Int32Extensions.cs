/*
 * Formats integers with space-separated thousands and casts integers to an enum type.
 */
using System.Globalization;

public static class Int32Extensions
{
    public static string ToStringWithThousands(this int i)
    {
        // For example, 1234567 becomes "1 234 567".
        return i.ToString("N0", CultureInfo.InvariantCulture).Replace(',', ' ');
    }

    public static T ToEnum<T>(this int i)
    {
        return (T)System.Enum.ToObject(typeof(T), i);
    }
}
