/*
 * Formats a FileSize in the largest decimal unit whose value exceeds 1. The unit name is a
 * localized string from resources, and the number format follows the current culture.
 */
using System.Globalization;
using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Infrastructure.Util.File
{
    public static class FileSizeUtil 
    {
        public static string ToStringWithUnit(this FileSize fileSize, int decimalPlaces = 2)
        {
            // Each test is strictly greater than 1, so 1,500,000 bytes gives Megabytes 1.5 and
            // prints as megabytes. By contrast, 800 bytes falls through every branch to bytes and
            // prints as 800.00 with the default two decimals.
            if (fileSize.Gigabytes > 1) {
                return ToStringWithUnit(fileSize.Gigabytes, Resources.Units_Gigabytes, decimalPlaces);
            }

            if (fileSize.Megabytes > 1) {
                return ToStringWithUnit(fileSize.Megabytes, Resources.Units_Megabytes, decimalPlaces);
            }

            if (fileSize.Kilobytes > 1) {
                return ToStringWithUnit(fileSize.Kilobytes, Resources.Units_Kilobytes, decimalPlaces);
            }

            return ToStringWithUnit(fileSize.Bytes, Resources.Units_Bytes, decimalPlaces);
        }

        private static string ToStringWithUnit(double value, string unit, double decimalPlaces)
        {
            return value.ToString($"N{decimalPlaces}", CultureInfo.CurrentCulture) + " " + unit;
        }
    }
}
