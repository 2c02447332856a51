/*
 * Maps enum values to and from the text in their EnumMember attributes using reflection. Each text
 * lookup scans every value of the enum and compares the attribute text exactly, including case.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class EnumExtensions
{
    public static string GetEnumMemberValue(this Enum enumValue)
    {
        // Get the EnumMember attribute value for the enum value
        var fi = enumValue.GetType().GetField(enumValue.ToString());
        var attributesOnEnum = (EnumMemberAttribute[])fi.GetCustomAttributes(typeof(EnumMemberAttribute), false);

        if (attributesOnEnum.Length == 0)
        {
            // A member without the attribute yields an empty string. Because blank input returns
            // early below, such members can never be found by text.
            return string.Empty;
        }

        return attributesOnEnum[0].Value;
    }

    public static T GetEnumMemberFromValue<T>(this string value) where T : struct, Enum
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return default; // Returns 0 for int-based enums
        }

        // When nothing matches, the result is also default(T), so unknown text and blank text
        // return the same value; the optional variant returns null for both.
        return GetEnumTypes<T>().FirstOrDefault(x => Equals(x.GetEnumMemberValue(), value));
    }

    public static T? GetOptionalEnumMemberFromValue<T>(this string value) where T : struct, Enum
    {
        if (string.IsNullOrWhiteSpace(value))
        {
            return null;
        }

        return GetEnumTypes<T>().OfType<T?>().FirstOrDefault(x => Equals(x.GetEnumMemberValue(), value));
    }

    public static List<T> GetEnumTypes<T>() where T : Enum
    {
        // Enum.GetValues sorts values by unsigned magnitude, and that order decides which member
        // wins when two share the same attribute text.
        return Enum.GetValues(typeof(T)).OfType<T>().ToList();
    }
}
