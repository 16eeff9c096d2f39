/*
 * Enum helpers: one gives the integer value and the other reads an attribute on an enum member.
 */
using System;
using System.Reflection;

public static class EnumExtensions
{
    public static int ToInt32(this Enum enumObj)
    {
        // Unboxing to int works only for enums whose underlying type is int.
        return (int)(object)enumObj;
    }

    public static T GetAttribute<T>(this Enum value) where T : Attribute
    {
        var type = value.GetType();
        // GetName returns null for unnamed values, such as combined flags.
        var name = Enum.GetName(type, value);
        object[] attrs =
            type.GetField(name) // I prefer to get attributes this way
                .GetCustomAttributes(typeof(T), false);
        if (attrs.Length > 0)
            return (T)attrs[0];
        return null;
    }
}
