/*
 * Turns typed form values into display strings, with an optional pattern. Date and time patterns
 * are written in Java formatter syntax and converted to .NET format strings before use. Without a
 * pattern, dates, times and year-months fall back to shared display helpers, and timestamps fall
 * back to a resource-defined format. Strings, booleans and locations ignore the pattern.
 */
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Date;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using System;

namespace Pelravel.Responder.Core.DataModel.Services.Base.Util;

public class LiteralFormatter
{
    public static string? PrintString(string? value, string? pattern)
    {
        return value;
    }
    
    public static string? PrintNumber(double? value, string? pattern)
    {
        if (!string.IsNullOrEmpty(pattern))
        {
            // The pattern is a .NET numeric format string applied with the current culture; a null
            // value gives null rather than an empty string.
            return value?.ToString(pattern);
        }
        else
        {
            return value?.ToString();
        }
    }

    public static string? PrintBoolean(bool? value, string? pattern)
    {
        // bool.ToString yields "True" or "False", so lowering the case gives "true" or "false".
        return value?.ToString().ToLower();
    }

    public static string PrintTimestamp(DateTimeOffset? value, string? pattern)
    {
        // Timestamps share the offset-aware path below, with the resource timestamp format used
        // when no pattern is given.
        return PrintDateTimeOffset(value, pattern, DateResourceManager.DateTime_Timestamp);
    }

    public static string PrintDate(DateOnly? value, string? pattern)
    {
        if (!string.IsNullOrEmpty(pattern))
        {
            var printPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(pattern);
            return value?.ToString(printPattern);
        }

        // The display helper may return null, and that case becomes an empty string.
        return DateParsing.ToDateDisplayValue(value) ?? string.Empty;
    }
    
    public static string PrintTime(TimeOnly? value, string? pattern)
    {
        if (!string.IsNullOrEmpty(pattern))
        {
            var printPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(pattern);
            return value?.ToString(printPattern);
        }

        return DateParsing.ToTimeDisplayValue(value) ?? string.Empty;
    }

    public static string PrintYearMonth(YearMonth? value, string? pattern)
    {
        if (!string.IsNullOrEmpty(pattern))
        {
            var printPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(pattern);
            return value?.ToString(printPattern);
        }

        return DateParsing.ToYearMonthDisplayValue(value) ?? string.Empty;
    }
    
    private static string PrintDateTimeOffset(DateTimeOffset? value, string? printPattern, string fallbackPattern)
    {
        if (value is null)
        {
            return string.Empty;
        }

        // The value is shifted to the machine's local offset before formatting, so 12:00+00:00
        // prints as 13:00 on a machine at +01:00.
        var localTime = ((DateTimeOffset)value).ToLocalTime();
        if (!string.IsNullOrEmpty(printPattern))
        {
            var dotNetPrintPattern = JavaDateTimeFormatterConverter.ToDotNetPattern(printPattern);
            return localTime.ToString(dotNetPrintPattern);
        }

        return localTime.ToString(fallbackPattern);
    }
    
    public static string? PrintLocationValue(GeoCoordinate? value, string? pattern)
    {
        // The pattern is not used; the coordinate's own ToString decides the text.
        return value?.ToString();
    }
}
