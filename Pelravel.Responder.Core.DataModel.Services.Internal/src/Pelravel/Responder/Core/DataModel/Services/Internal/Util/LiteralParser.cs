/*
 * Static helpers that turn literal text into typed values. Each one returns null instead of
 * throwing when the text does not parse. Dates, times and timestamps are read in the current
 * culture. Numbers are read in the invariant culture.
 */
using Pelravel.Responder.Infrastructure.Util.Date;

using System.Globalization;

namespace Pelravel.Responder.Core.DataModel.Services.Internal.Util;

public class LiteralParser
{
    public static DateTimeOffset? ParseTimestamp(string literal)
    {
        if (DateTimeOffset.TryParse(literal, out var value))
        {
            return value;
        }

        return null;
    }

    public static DateOnly? ParseDate(string literal)
    {
        if (DateOnly.TryParse(literal, out var value))
        {
            return value;
        }

        return null;
    }

    public static TimeOnly? ParseTime(string literal)
    {
        if (TimeOnly.TryParse(literal, out var value))
        {
            return value;
        }

        return null;
    }

    public static YearMonth? ParseYearMonth(string literal)
    {
        if (YearMonth.TryParse(literal, out var value))
        {
            return value;
        }

        return null;
    }

    public static double? ParseNumber(string literal)
    {
        // Float allows a sign, a decimal point and an exponent, and AllowThousands accepts comma
        // groups, so "1,234.5e1" gives 12345.
        if (double.TryParse(literal, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out var value))
        {
            return value;
        }

        return null;
    }

    public static bool? ParseBoolean(string literal)
    {
        // Accepts "true" or "false" in any letter case; any other text gives null.
        if (bool.TryParse(literal, out var value))
        {
            return value;
        }

        return null;
    }
}
