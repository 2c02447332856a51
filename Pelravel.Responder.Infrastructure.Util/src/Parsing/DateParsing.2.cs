/*
 * Parses culture-dependent date, time and timestamp text through DateResourceManager.ValidCulture,
 * and formats values either with its localized display patterns or with the fixed JSON patterns
 * declared at the top. The Try methods share one shape: on success they set the parsed value and
 * return true, and otherwise they set null and return false. Nullable display overloads turn null
 * into an empty string, while nullable JSON overloads return null. Timestamp display methods
 * convert to the machine's local zone first, and the other DateTimeOffset formatters keep the
 * value's own offset. Invariant lenient date parsing, xs:duration parsing and millisecond
 * truncation complete the set.
 */
using System;
using System.Globalization;
using System.Xml;

namespace Pelravel.Responder.Infrastructure.Util.Parsing
{
    public static class DateParsing
    {
        public static string JsonDateFormat => "yyyy-MM-dd";

        /// <summary>
        /// The F specifiers print fractional seconds only as far as they are nonzero, so
        /// 12:00:00.5000000 comes out as 12:00:00.5 and a whole second leaves no decimal point at
        /// all.
        /// </summary>
        public static string JsonTimeFormat => "HH:mm:ss.FFFFFFF";

        public static string JsonDateTimeFormat => "yyyy-MM-ddTHH:mm:ss.FFFFFFF";

        /// <summary>
        /// zzz writes the value's signed hour and minute offset, for example +02:00, so the string
        /// carries its own zone.
        /// </summary>
        public static string JsonDateTimeOffsetFormat => "yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz";

        public static string JsonYearMonthFormat => "yyyy-MM";

        public static bool TryParseTimestampLocal(string text, out DateTimeOffset? value)
        {
            // Under DateTimeStyles.None, text without an offset is given the local zone's offset.
            // Field order and month names follow ValidCulture, and null or empty text simply
            // fails.
            if (DateTimeOffset.TryParse(text, DateResourceManager.ValidCulture, DateTimeStyles.None, out var result))
            {
                value = result;
                return true;
            }

            value = null;
            return false;
        }

        public static bool TryParseDateLocal(string text, out DateOnly? value)
        {
            if (DateOnly.TryParse(text, DateResourceManager.ValidCulture, DateTimeStyles.None, out var result))
            {
                value = result;
                return true;
            }

            value = null;
            return false;
        }

        public static bool TryParseTimeLocal(string text, out TimeOnly? value)
        {
            if (TimeOnly.TryParse(text, DateResourceManager.ValidCulture, DateTimeStyles.None, out var result))
            {
                value = result;
                return true;
            }

            value = null;
            return false;
        }

        public static bool TryParseYearMonthLocal(string text, out DateTimeOffset? value)
        {
            // The year-month pattern holds no day or time, so a match lands on day 1 at midnight
            // with the local offset.
            return TryParseExactDateLocal(text, DateResourceManager.DateTime_YearMonth, out value);
        }

        public static bool TryParseExactDateLocal(string text, string format, out DateTimeOffset? value)
        {
            // The whole text must match the format exactly, so extra characters or a different
            // separator make the parse fail.
            if (DateTimeOffset.TryParseExact(text, format, DateResourceManager.ValidCulture, DateTimeStyles.None, out var result))
            {
                value = result;
                return true;
            }

            value = null;
            return false;
        }

        public static string ToDateDisplayValue(this DateTimeOffset? date)
        {
            // A null date yields an empty string rather than null, so callers can show the result
            // directly.
            return date?.ToString(DateResourceManager.DateTime_DateShort) ?? string.Empty;
        }

        public static string ToDateDisplayValue(this DateOnly? date)
        {
            return date?.ToString(DateResourceManager.DateTime_DateShort) ?? string.Empty;
        }

        public static string ToDateDisplayValue(this DateOnly date)
        {
            return date.ToString(DateResourceManager.DateTime_DateShort);
        }

        public static string ToJsonFormattedValue(this DateOnly date)
        {
            return date.ToString(JsonDateFormat);
        }

        public static string ToTimestampValue(this DateTimeOffset? date)
        {
            return date != null ? ToTimestampValue(date.Value) : string.Empty;
        }

        public static string ToTimestampValue(this DateTimeOffset date)
        {
            // Converting to local time first makes one instant show the same wall clock whatever
            // offset it was stored with. For example, 10:00+00:00 on a machine at +02:00 displays
            // as 12:00.
            return date.ToLocalTime().ToString(DateResourceManager.DateTime_Timestamp);
        }

        public static string ToTimestampDisplayValue(this DateTimeOffset? date)
        {
            return date != null ? ToTimestampDisplayValue(date.Value) : string.Empty;
        }

        public static string ToTimestampDisplayValue(this DateTimeOffset date)
        {
            return date.ToLocalTime().ToString(DateResourceManager.DateTime_TimestampDisplay);
        }

        public static string ToTimestampDisplayWithSecondsValue(this DateTimeOffset? date)
        {
            return date != null ? ToTimestampDisplayWithSecondsValue(date.Value) : string.Empty;
        }

        public static string ToTimestampDisplayWithSecondsValue(this DateTimeOffset date)
        {
            return date.ToLocalTime().ToString(DateResourceManager.DateTime_TimestampDisplayWithSeconds);
        }

        public static string? ToJsonFormattedValue(this DateTimeOffset? date)
        {
            // A null date stays null here, unlike in the display overloads, so an optional JSON
            // field can be left out.
            return date != null ? ToJsonFormattedValue(date.Value) : null;
        }

        public static string ToJsonFormattedValue(this DateTimeOffset date)
        {
            return date.ToString(JsonDateTimeOffsetFormat);
        }

        public static string ToTimeDisplayValue(this DateTimeOffset? date)
        {
            // No local conversion happens, so the time shown is the wall clock of the stored
            // offset.
            return date?.ToString(DateResourceManager.DateTime_24HourTime) ?? string.Empty;
        }

        public static string ToTimeDisplayValue(this DateTime date)
        {
            return date.ToString(DateResourceManager.DateTime_24HourTime);
        }

        public static string ToTimeDisplayValue(this TimeOnly? date)
        {
            return date?.ToString(DateResourceManager.DateTime_24HourTime) ?? string.Empty;
        }

        public static string ToJsonFormattedValue(this TimeOnly date)
        {
            return date.ToString(JsonTimeFormat);
        }

        public static string ToTimeDisplayValue(this TimeSpan? time)
        {
            // The span is added to today's local midnight, so 25 hours lands at 01:00 on the
            // following day. The result is then formatted with the timestamp display pattern, not
            // the 24-hour time pattern that the other time overloads use.
            return time.HasValue ? DateTime.Today.Add(time.Value).ToString(DateResourceManager.DateTime_TimestampDisplay) : string.Empty;
        }

        public static string ToYearMonthDisplayValue(this DateTimeOffset? date)
        {
            return date?.ToString(DateResourceManager.DateTime_YearMonth) ?? string.Empty;
        }

        public static string ToYearMonthDisplayValue(this YearMonth? yearMonth)
        {
            return yearMonth?.ToString(DateResourceManager.DateTime_YearMonth) ?? string.Empty;
        }

        public static string ToDateLongWithYearWithTimeDisplayValue(this DateTimeOffset? date)
        {
            return date?.ToString(DateResourceManager.DateTime_DateLongWithYearWith24Time) ?? string.Empty;
        }

        public static string ToDateLongWithYearWithTimeDisplayValue(this DateTimeOffset date)
        {
            return date.ToString(DateResourceManager.DateTime_DateLongWithYearWith24Time);
        }

        public static string ToJsonFormattedValue(this YearMonth yearMonth)
        {
            return yearMonth.ToString(JsonYearMonthFormat); 
        }

        public static DateOnly? ParseDateLenient(string date)
        {
            // The general invariant parse is tried first, and the compact eight-digit
            // year-month-day form is only a second chance. Null comes back when both fail,
            // including for null input.
            if (DateOnly.TryParse(date, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out var result) ||
                DateOnly.TryParseExact(date, "yyyyMMdd", DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None, out result))
            {
                return result;
            }

            return null;
        }

        public static TimeSpan DurationToTimeSpan(string duration, TimeSpan fallBack)
        {
            // XmlConvert.ToTimeSpan reads xs:duration text such as PT1H30M. Any exception, whether
            // from null or malformed input, is swallowed and the caller's fallBack is returned.
            try
            {
                //XmlConvert.ToTimeSpan (unlike TimeSpan.FromDays) still supports old style string durations that allow years and months
                return XmlConvert.ToTimeSpan(duration);
            }
            catch
            {
                return fallBack;
            }
        }

        public static DateTimeOffset RoundToMilliseconds(this DateTimeOffset dateTimeOffset)
        {
            // Rebuilding from the components keeps whole milliseconds and drops the remaining
            // ticks, so the value is truncated rather than rounded: .1239999 s becomes .123 s. The
            // offset is carried over unchanged.
            return new DateTimeOffset(
                dateTimeOffset.Year,
                dateTimeOffset.Month,
                dateTimeOffset.Day,
                dateTimeOffset.Hour,
                dateTimeOffset.Minute,
                dateTimeOffset.Second,
                dateTimeOffset.Millisecond,
                dateTimeOffset.Offset
            );
        }
    }
}
