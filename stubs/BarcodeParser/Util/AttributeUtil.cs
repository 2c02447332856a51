/*
 * Stand-in for BarcodeParser.Util.AttributeUtil: reads an enum value's [Description] and its
 * coded value, the code a barcode carries for it (the [Description] where the code is text, such
 * as "BRO" for brown eyes, else the number, such as 1 for male or an issuer's IIN).
 */
using System.ComponentModel;
using System.Globalization;
using System.Reflection;

namespace BarcodeParser.Util;

public static class AttributeUtil
{
    public static string GetDescription(this Enum value) => Description(value) ?? value.ToString();

    public static string GetCodedValue(this Enum value) =>
        Description(value) ?? Convert.ToInt64(value, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);

    internal static T? FromCodedValue<T>(string? code) where T : struct, Enum =>
        code is null
            ? null
            : Enum.GetValues<T>().Cast<T?>().FirstOrDefault(value =>
                string.Equals(value!.Value.GetCodedValue(), code, StringComparison.OrdinalIgnoreCase));

    private static string? Description(Enum value) =>
        value.GetType().GetField(value.ToString())?.GetCustomAttribute<DescriptionAttribute>()?.Description;
}
