/*
 * Maps enum values to and from the strings in their EnumMember attributes by reflecting over the
 * enum's fields. A lookup compares each defined member's attribute string with the input.
 */
using System.Runtime.Serialization;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class EnumExtensions
{
    public static string GetEnumMemberValue(this Enum enumValue)
    {
        var memberInfo = enumValue.GetType().GetField(enumValue.ToString());
        var attributes = (EnumMemberAttribute[])memberInfo!.GetCustomAttributes(typeof(EnumMemberAttribute), false);
        // A member without EnumMember gives an empty string, so such members never match a
        // non-blank lookup.
        return attributes.Length == 0 ? string.Empty : attributes[0].Value!;
    }

    public static T GetEnumMemberFromValue<T>(this string value)
        where T : struct, Enum
    {
        // Blank input gives default(T), and a string matching no member also gives default(T) from
        // FirstOrDefault. For an enum with values 0 and 1, an unknown string therefore returns the
        // member with value 0.
        return string.IsNullOrWhiteSpace(value) ? default(T) : GetEnumTypes<T>().FirstOrDefault(x => Equals(x.GetEnumMemberValue(), value));
    }

    public static T? GetOptionalEnumMemberFromValue<T>(this string value) where T : struct, Enum
    {
        // Only blank input gives null; a non-blank string that matches no member yields default(T)
        // from FirstOrDefault, not null.
        return string.IsNullOrWhiteSpace(value) ? null : GetEnumTypes<T>().FirstOrDefault(x => Equals(x.GetEnumMemberValue(), value));
    }

    public static List<T> GetEnumTypes<T>() where T : Enum
    {
        return Enum.GetValues(typeof(T)!).OfType<T>().ToList();
    }
}
