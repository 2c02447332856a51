/*
 * Turns specification strings into dates, timestamps or year-months, either absolute or relative
 * to a supplied clock. A string starting with "P" or "-P" is read as an ISO 8601 duration and
 * added to now(); anything else is parsed as a literal value. Empty input, or input that fails its
 * branch, returns the caller's default; a duration that fails to parse is not retried as a
 * literal.
 */
using Pelravel.Responder.Infrastructure.Util.Duration;
using Pelravel.Responder.Infrastructure.Util.Date;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Json;

public class SpecParsingUtils
{
    /// <summary>
    /// now is invoked only on the duration branch; "P1D" gives the local date one day after now().
    /// </summary>
    public static DateOnly? CreateDateOnlyValue(string typeValue, Func<DateTimeOffset> now, DateOnly? defaultValue = null)
    {
        if (String.IsNullOrEmpty(typeValue))
        {
            return defaultValue;
        }

        if (typeValue.StartsWith("P") || typeValue.StartsWith("-P"))
        {
            if (TryConvertAsDuration(typeValue, now, out DateOnly dateOnlyValue))
            {
                return dateOnlyValue;
            }
        }
        else if (DateOnly.TryParse(typeValue, out var dateValue))
        {
            return dateValue;
        }

        return defaultValue;
    }

    public static DateTimeOffset? CreateTypeValue(string typeValue, Func<DateTimeOffset> now, DateTimeOffset? defaultValue = null)
    {
        if (String.IsNullOrEmpty(typeValue))
        {
            return defaultValue;
        }

        if (typeValue.StartsWith("P") || typeValue.StartsWith("-P"))
        {
            if (TryConvertAsDuration(typeValue, now, out DateTimeOffset value))
            {
                return value;
            }
        }
        else if (DateTimeOffset.TryParse(typeValue, out var value))
        {
            return value;
        }

        return defaultValue;
    }

    public static YearMonth? CreateYearMonthValue(string typeValue, Func<DateTimeOffset> now, YearMonth? defaultValue = null)
    {
        if (String.IsNullOrEmpty(typeValue))
        {
            return defaultValue;
        }

        if (typeValue.StartsWith("P") || typeValue.StartsWith("-P"))
        {
            if (TryConvertAsDuration(typeValue, now, out YearMonth value))
            {
                return value;
            }
        }
        else if (YearMonth.TryParse(typeValue, out YearMonth value))
        {
            return value;
        }

        return defaultValue;
    }

    /// <summary>
    /// Null, non-duration text and durations that fail to parse all return false.
    /// </summary>
    public static bool IsZeroDuration(string typeValue)
    {
        if (typeValue != null && (typeValue.StartsWith("P") || typeValue.StartsWith("-P")))
        {
            try
            {
                var isoDuration = new IsoDuration(typeValue);
                return isoDuration == IsoDuration.Zero;
            }
            catch
            {
                return false;
            }
        }

        return false;
    }

    /// <summary>
    /// The out value is computed even on failure, from a default DateTimeOffset, and means
    /// something only when true is returned.
    /// </summary>
    private static bool TryConvertAsDuration(string typeValue, Func<DateTimeOffset> now, out DateOnly value)
    {
        var tryConvert = TryConvertAsDuration(typeValue, now, out DateTimeOffset offsetValue);
        value = offsetValue.ToLocalDateOnly();
        return tryConvert;
    }

    private static bool TryConvertAsDuration(string typeValue, Func<DateTimeOffset> now, out YearMonth value)
    {
        var tryConvert = TryConvertAsDuration(typeValue, now, out DateTimeOffset offsetValue);
        // LocalDateTime moves the instant into the machine's time zone before year and month are
        // taken, so near a month boundary the result can differ from the offset's own month.
        value = YearMonth.FromDateTime(offsetValue.LocalDateTime);
        return tryConvert;
    }

    /// <summary>
    /// Any exception from parsing the duration, from now() or from the addition becomes false with
    /// a default value.
    /// </summary>
    private static bool TryConvertAsDuration(string typeValue, Func<DateTimeOffset> now, out DateTimeOffset value)
    {
        try
        {
            var isoDuration = new IsoDuration(typeValue);
            value = now.Invoke() + isoDuration;
            return true;
        }
        catch
        {
            value = default;
            return false;
        }
    }
}
