/*
 * Formats a FileSize as text in the largest unit, from gigabytes down to bytes, whose value is
 * above 1. It uses the unit names from the resources and the current culture's number format.
 */
using Pelravel.Responder.Infrastructure.Util.Properties;
using UnitsNet;

namespace Pelravel.Responder.Infrastructure.Util.File;

public static class FileSizeUtil
{
    public static string ToStringWithUnit(this FileSize fileSize, int decimalPlaces = 2)
    {
        if (fileSize.Gigabytes > 1)
        {
            return ToStringWithUnit(fileSize.Gigabytes, Resources.Units_Gigabytes, decimalPlaces);
        }
        if (fileSize.Megabytes > 1)
        {
            return ToStringWithUnit(fileSize.Megabytes, Resources.Units_Megabytes, decimalPlaces);
        }
        if (fileSize.Kilobytes > 1)
        {
            return ToStringWithUnit(fileSize.Kilobytes, Resources.Units_Kilobytes, decimalPlaces);
        }
        return ToStringWithUnit(fileSize.Bytes, Resources.Units_Bytes, decimalPlaces);
    }

    private static string ToStringWithUnit(double value, string unit, double decimalPlaces)
    {
        // The N format adds group separators and the given number of decimal places, so 1536.5
        // with two places reads "1,536.50" under an English culture.
        return $"{value.ToString($"N{decimalPlaces}", System.Globalization.CultureInfo.CurrentCulture)} {unit}";
    }
}
