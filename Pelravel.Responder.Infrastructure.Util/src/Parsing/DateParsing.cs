/*
 * Parses date, time and timestamp text in the culture chosen by DateResourceManager, and formats
 * values either as display strings from its localized patterns or as fixed, culture-independent
 * JSON strings. Every Try method follows one pattern: on failure the out value is null and the
 * method returns false. Display methods that take a nullable input return an empty string for
 * null, while the JSON methods for nullable inputs return null. Most timestamp and time display
 * methods convert to the machine's local time before formatting, but JSON output keeps the value's
 * own offset. The file also has lenient invariant date parsing, ISO 8601 duration parsing and
 * millisecond truncation for storage comparisons.
 */
using System.Globalization;
using System.Xml;

using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Properties;

namespace Pelravel.Responder.Infrastructure.Util.Parsing;

public static class DateParsing
{
    /// <summary>
    /// These JSON patterns are fixed and do not depend on culture. The F specifiers drop trailing
    /// zero fraction digits, so half a second prints as 12:00:00.5 and a whole second prints as
    /// 12:00:00 with no decimal point.
    /// </summary>
    public static string JsonDateFormat => "yyyy-MM-dd";
    public static string JsonTimeFormat => "HH:mm:ss.FFFFFFF";
    public static string JsonDateTimeFormat => "yyyy-MM-ddTHH:mm:ss.FFFFFFF";
    public static string JsonDateTimeOffsetFormat => "yyyy-MM-ddTHH:mm:ss.FFFFFFFzzz";
    public static string JsonYearMonthFormat => "yyyy-MM";

    public static bool TryParseTimestampLocal(string? text, out DateTimeOffset? value)
    {
        // With DateTimeStyles.None, text that has no offset takes the local time zone's offset.
        // The accepted field order comes from ValidCulture, which is the current culture when
        // resources exist for it and en-us otherwise.
        if(!DateTimeOffset.TryParse(text, DateResourceManager.ValidCulture, DateTimeStyles.None, out var parsed))
        {
            value = null;
            return false;
        }

        value = parsed;
        return true;
    }

    public static bool TryParseDateLocal(string? text, out DateOnly? value)
    {
        if(!DateOnly.TryParse(text, DateResourceManager.ValidCulture, DateTimeStyles.None, out var parsed))
        {
            value = null;
            return false;
        }

        value = parsed;
        return true;
    }

    public static bool TryParseTimeLocal(string? text, out TimeOnly? value)
    {
        if(!TimeOnly.TryParse(text, DateResourceManager.ValidCulture, DateTimeStyles.None, out var parsed))
        {
            value = null;
            return false;
        }

        value = parsed;
        return true;
    }

    /// <summary>
    /// The text must match the localized year-month pattern exactly. Because the pattern has no day
    /// or time, the parsed value falls on day 1 at midnight.
    /// </summary>
    public static bool TryParseYearMonthLocal(string? text, out DateTimeOffset? value) =>
        TryParseExactDateLocal(text, DateResourceManager.DateTime_YearMonth, out value);

    public static bool TryParseExactDateLocal(string? text, string format, out DateTimeOffset? value)
    {
        if(!DateTimeOffset.TryParseExact(text, format, DateResourceManager.ValidCulture, DateTimeStyles.None, out var parsed))
        {
            value = null;
            return false;
        }

        value = parsed;
        return true;
    }

    /// <summary>
    /// For a nullable input, null becomes an empty string so the result can be bound directly to
    /// display text.
    /// </summary>
    public static string ToDateDisplayValue(this DateTimeOffset? date) => date?.ToString(DateResourceManager.DateTime_DateShort) ?? string.Empty;

    public static string ToDateDisplayValue(this DateOnly? date) => date?.ToString(DateResourceManager.DateTime_DateShort) ?? string.Empty;

    public static string ToDateDisplayValue(this DateOnly date) => date.ToString(DateResourceManager.DateTime_DateShort);

    public static string? ToJsonFormattedValue(this DateOnly date) => date.ToString(JsonDateFormat);
    public static string ToTimestampValue(this DateTimeOffset? date)
    {
        return date.HasValue ? ToTimestampValue(date.Value) : string.Empty;
    }

    public static string ToTimestampValue(this DateTimeOffset date)
    {
        // The value is converted to local time first, so one instant stored with different offsets
        // always displays the same wall-clock time.
        return date.ToLocalTime().ToString(DateResourceManager.DateTime_Timestamp);
    }

    public static string ToTimestampDisplayValue(this DateTimeOffset? date)
    {
        return date.HasValue ? ToTimestampDisplayValue(date.Value) : string.Empty;
    }

    public static string ToTimestampDisplayValue(this DateTimeOffset date)
    {
        return date.ToLocalTime().ToString(DateResourceManager.DateTime_TimestampDisplay);
    }

    public static string ToTimestampDisplayWithSecondsValue(this DateTimeOffset? date)
    {
        return date.HasValue ? ToTimestampDisplayWithSecondsValue(date.Value) : string.Empty;
    }

    public static string ToTimestampDisplayWithSecondsValue(this DateTimeOffset date)
    {
        return date.ToLocalTime().ToString(DateResourceManager.DateTime_TimestampDisplayWithSeconds);
    }

    /// <summary>
    /// Unlike the display methods, a null input stays null here, which lets a JSON field be left
    /// absent.
    /// </summary>
    public static string? ToJsonFormattedValue(this DateTimeOffset? date) =>
        date == null ? null : ToJsonFormattedValue(date.Value);

    public static string? ToJsonFormattedValue(this DateTimeOffset date)
    {
        // There is no local conversion here. The stored offset is written through zzz, for example
        // +02:00.
        return date.ToString(JsonDateTimeOffsetFormat);
    }

    public static string ToTimeDisplayValue(this DateTimeOffset? date) =>
        date == null ? string.Empty : ToTimeDisplayValue(date.Value);

    public static string ToTimeDisplayValue(this DateTimeOffset date) => date.ToLocalTime().ToString(DateResourceManager.DateTime_24HourTime);
    /// <summary>
    /// The DateTime overload formats the value as given, with no local-time conversion.
    /// </summary>
    public static string ToTimeDisplayValue(this DateTime date) => date.ToString(DateResourceManager.DateTime_24HourTime);

    public static string ToTimeDisplayValue(this TimeOnly? date) => date?.ToString(DateResourceManager.DateTime_24HourTime) ?? string.Empty;

    public static string ToJsonFormattedValue(this TimeOnly date) => date.ToString(JsonTimeFormat);

    public static string ToTimeDisplayValue(this TimeSpan? time) => time.HasValue ? DateTime.Today.Add(time.Value).ToString(DateResourceManager.DateTime_24HourTime) : string.Empty;

    public static string ToYearMonthDisplayValue(this DateTimeOffset? date) => date?.ToString(DateResourceManager.DateTime_YearMonth) ?? string.Empty;

    public static string ToYearMonthDisplayValue(this YearMonth? yearMonth) => yearMonth?.ToString(DateResourceManager.DateTime_YearMonth) ?? string.Empty;

    public static string ToDateLongWithYearWithTimeDisplayValue(this DateTimeOffset? date) => date?.ToString(DateResourceManager.DateTime_DateLongWithYearWith24Time) ?? string.Empty;

    /// <summary>
    /// Unlike the timestamp methods, this method and the month-day methods below format in the
    /// value's stored offset and do not call ToLocalTime.
    /// </summary>
    public static string ToDateLongWithYearWithTimeDisplayValue(this DateTimeOffset date) => date.ToString(DateResourceManager.DateTime_DateLongWithYearWith24Time);

    public static string ToDateMonthWithTimeDayDisplayValue(this DateTimeOffset date) => date.ToLocalTime().ToString(DateResourceManager.DateTime_MonthDayWithTime);

    public static string ToDateMonthDayDisplayValue(this DateTimeOffset date) => date.ToString(DateResourceManager.DateTime_MonthDay);

    public static string ToDateMonthDayDisplayValue(this DateTimeOffset? date) => date?.ToDateMonthDayDisplayValue() ?? string.Empty;

    public static string? ToJsonFormattedValue(this YearMonth yearMonth) =>
        yearMonth.ToString(JsonYearMonthFormat);

    public static DateOnly? ParseDateLenient(string date)
    {
        // This first tries a general invariant-culture parse, then the compact eight-digit
        // yyyyMMdd form, and returns null only when both fail.
        if(DateOnly.TryParse(date, CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.None, out var dateOnly) || DateOnly.TryParseExact(date, "yyyyMMdd", CultureInfo.InvariantCulture.DateTimeFormat, DateTimeStyles.None, out dateOnly))
            return dateOnly;

        return null;
    }

    /// <summary>
    /// converts an ISO8601 duration to a TimeSpan, returning falBack if this throws
    /// </summary>
    public static TimeSpan DurationToTimeSpan(string duration, TimeSpan fallBack)
    {
        try
        {
            // XmlConvert reads xs:duration text, so "PT1H30M" becomes 1 hour 30 minutes. Malformed
            // or null input throws, and the caller's fallBack is returned instead.
            return XmlConvert.ToTimeSpan(duration);
        }
        catch
        {
            return fallBack;
        }
    }

    /// <summary>
    /// This is used to eliminate ticks when working with Datetimeoffsets
    /// which can cause comparison issue in certain databases( e.g. SQLite)
    /// </summary>
    /// <param name="dateTimeOffset"></param>
    /// <returns></returns>
    public static DateTimeOffset RoundToMilliseconds(this DateTimeOffset dateTimeOffset)
    {
        // Only whole milliseconds are kept and the remaining ticks are dropped, so .1234567 s and
        // .1239999 s both become .123 s. The offset is unchanged.
        return new(dateTimeOffset.Year,
                          dateTimeOffset.Month,
                          dateTimeOffset.Day,
                          dateTimeOffset.Hour,
                          dateTimeOffset.Minute,
                          dateTimeOffset.Second,
                          dateTimeOffset.Millisecond,
                          dateTimeOffset.Offset);
    }
}
