/*
 * Static helpers that turn nullable values into display strings. For date and time values, a
 * non-empty pattern is converted from Java formatter syntax by JavaDateTimeFormatterConverter and
 * then passed to ToString. Without a pattern, they fall back to DateParsing display helpers, a
 * resource timestamp pattern, or the default ToString.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Parsing;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Util
{
    public class LiteralFormatter
    {
        public static string? PrintString(string? value, string? pattern)
        {
            return value;
        }

        /// <summary>
        /// The pattern goes straight to double.ToString without conversion. For example, 3.14159
        /// with "0.00" gives "3.14", with the decimal separator set by the current culture.
        /// </summary>
        public static string? PrintNumber(double? value, string? pattern)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                return value?.ToString(pattern);
            }

            return value?.ToString();
        }

        /// <summary>
        /// Lowercases the .NET text, so true becomes "true".
        /// </summary>
        public static string? PrintBoolean(bool? value, string? pattern)
        {
            return value?.ToString().ToLower();
        }

        public static string? PrintTimestamp(DateTimeOffset? value, string? pattern)
        {
            return PrintDateTimeOffset(value, pattern, DateResourceManager.DateTime_Timestamp);
        }

        /// <summary>
        /// When a pattern is given, a null value yields null. Without a pattern, a null value
        /// yields an empty string if the display helper returns null.
        /// </summary>
        public static string? PrintDate(DateOnly? value, string? pattern)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                string formatPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(pattern);
                return value?.ToString(formatPattern);
            }

            return DateParsing.ToDateDisplayValue(value) ?? string.Empty;
        }

        public static string? PrintTime(TimeOnly? value, string? pattern)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                string formatPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(pattern);
                return value?.ToString(formatPattern);
            }

            return DateParsing.ToTimeDisplayValue(value) ?? string.Empty;
        }

        public static string? PrintYearMonth(YearMonth? value, string? pattern)
        {
            if (!string.IsNullOrEmpty(pattern))
            {
                string formatPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(pattern);
                return value?.ToString(formatPattern);
            }

            return DateParsing.ToYearMonthDisplayValue(value) ?? string.Empty;
        }

        /// <summary>
        /// The fallback pattern is used as a .NET format string as it stands, without conversion. A
        /// null value then gives an empty string.
        /// </summary>
        private static string? PrintDateTimeOffset(DateTimeOffset? value, string? printPattern, string fallbackPattern)
        {
            if (!string.IsNullOrEmpty(printPattern))
            {
                string formatPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(printPattern);
                return value?.ToString(formatPattern);
            }

            return value?.ToString(fallbackPattern) ?? string.Empty;
        }

        public static string? PrintLocationValue(GeoCoordinate? value, string? pattern)
        {
            return value?.ToString();
        }
    }
}
