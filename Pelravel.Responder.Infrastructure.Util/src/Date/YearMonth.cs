/*
 * Models a calendar month by storing the first day of that month as a DateOnly, so equality,
 * ordering, hashing and formatting all delegate to that date. Every construction path funnels
 * through the year-and-month constructor, which fixes the day at 1, and month arithmetic goes
 * through DateOnly and back. Text input is accepted two ways: culture-driven full-date parsing
 * that discards the day, and a lenient parser for typed month/year entries whose field order
 * follows the configured year-month format.
 */
using Pelravel.Responder.Infrastructure.Util.Parsing;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace Pelravel.Responder.Infrastructure.Util.Date;

/// <summary>
/// Represents a year and month pair.
/// </summary>
public struct YearMonth : IComparable, IComparable<YearMonth>, IEquatable<YearMonth>
{
    /// <summary>
    /// Always day 1 of the month, which makes comparing dates the same as comparing year and month;
    /// default(YearMonth) holds 0001-01-01 and so equals MinValue.
    /// </summary>
    private readonly DateOnly _date;

    /// <summary>
    /// Minimum possible value.
    /// </summary>
    public static YearMonth MinValue => new(DateOnly.MinValue);

    /// <summary>
    /// Maximum possible value.
    /// </summary>
    public static YearMonth MaxValue => new(DateOnly.MaxValue);

    /// <summary>
    /// Any of these may separate month and year in typed input, e.g. '3.2024' or '2024-03'.
    /// </summary>
    private static readonly char[] s_allowedSeparators = [',', '.', '/', '-'];

    /// <summary>
    /// Initializes a new instance from a <see cref="DateOnly"/>.
    /// </summary>
    /// <param name="date">Date</param>
    private YearMonth(DateOnly date) : this(date.Year, date.Month)
    {
    }

    /// <summary>
    /// Initializes a new instance.
    /// </summary>
    /// <param name="year">Year</param>
    /// <param name="month">Month</param>
    public YearMonth(int year, int month)
    {
        // DateOnly rejects years outside 1 to 9999 and months outside 1 to 12 with
        // ArgumentOutOfRangeException, so an instance built here always holds a valid month.
        _date = new DateOnly(year, month, 1);
    }

    /// <summary>
    /// Gets the year.
    /// </summary>
    public int Year => _date.Year;

    /// <summary>
    /// Gets the month.
    /// </summary>
    public int Month => _date.Month;

    /// <summary>
    /// Returns a new instance with the specified number of months added.
    /// </summary>
    /// <param name="value">Number of months (may be negative)</param>
    public YearMonth AddMonths(int value)
    {
        // Adding months to day 1 never needs day clamping; e.g. November 2024 plus 3 gives
        // February 2025, and results past the DateOnly range throw.
        return new YearMonth(_date.AddMonths(value));
    }

    /// <summary>
    /// Returns a new instance with the specified number of years added.
    /// </summary>
    /// <param name="value">Number of years (may be negative)</param>
    public YearMonth AddYears(int value)
    {
        // Moves only the year; results outside years 1 to 9999 make DateOnly throw.
        return new YearMonth(_date.AddYears(value));
    }

    /// <summary>
    /// Returns <see langword="true"/> if two <see cref="YearMonth"/> instances are equal.
    /// </summary>
    /// <param name="left">First instance</param>
    /// <param name="right">Second instance</param>
    public static bool operator ==(YearMonth left, YearMonth right) => left._date == right._date;

    /// <summary>
    /// Returns <see langword="true"/> if two <see cref="YearMonth"/> instances differ.
    /// </summary>
    /// <param name="left">First instance</param>
    /// <param name="right">Second instance</param>
    public static bool operator !=(YearMonth left, YearMonth right) => left._date != right._date;

    /// <summary>
    /// Returns <see langword="true"/> if the left instance is greater than the right.
    /// </summary>
    /// <param name="left">First instance</param>
    /// <param name="right">Second instance</param>
    public static bool operator >(YearMonth left, YearMonth right) => left._date > right._date;

    /// <summary>
    /// Returns <see langword="true"/> if the left instance is greater than or equal to the right.
    /// </summary>
    /// <param name="left">First instance</param>
    /// <param name="right">Second instance</param>
    public static bool operator >=(YearMonth left, YearMonth right) => left._date >= right._date;

    /// <summary>
    /// Returns <see langword="true"/> if the left instance is less than the right.
    /// </summary>
    /// <param name="left">First instance</param>
    /// <param name="right">Second instance</param>
    public static bool operator <(YearMonth left, YearMonth right) => left._date < right._date;

    /// <summary>
    /// Returns <see langword="true"/> if the left instance is less than or equal to the right.
    /// </summary>
    /// <param name="left">First instance</param>
    /// <param name="right">Second instance</param>
    public static bool operator <=(YearMonth left, YearMonth right) => left._date <= right._date;

    /// <summary>
    /// Converts a <see cref="DateTime"/> to a <see cref="YearMonth"/>.
    /// </summary>
    /// <param name="dateTime">Date/time value</param>
    public static YearMonth FromDateTime(DateTime dateTime)
    {
        // The day, the time of day and the DateTimeKind are ignored.
        return new YearMonth(dateTime.Year, dateTime.Month);
    }

    /// <summary>
    /// Compares this instance to another <see cref="YearMonth"/>.
    /// </summary>
    /// <param name="value">The instance to compare with</param>
    public int CompareTo(YearMonth value)
    {
        return _date.CompareTo(value._date);
    }

    /// <summary>
    /// Compares this instance to another object.
    /// </summary>
    /// <param name="value">The object to compare with</param>
    public int CompareTo(object? value)
    {
        // Non-YearMonth values go to DateOnly's object comparison, which ranks this instance above
        // null and throws ArgumentException for other types.
        return value is YearMonth other ? CompareTo(other) : _date.CompareTo(value);
    }

    /// <summary>
    /// Returns <see langword="true"/> if this instance equals another <see cref="YearMonth"/>.
    /// </summary>
    /// <param name="value">The instance to compare with</param>
    public bool Equals(YearMonth value)
    {
        return _date.Equals(value._date);
    }

    /// <summary>
    /// Returns <see langword="true"/> if this instance equals another object.
    /// </summary>
    /// <param name="value">The object to compare with</param>
    public override bool Equals([NotNullWhen(true)] object? value)
    {
        return value is YearMonth other && Equals(other);
    }

    /// <summary>
    /// Returns the hash code for this instance.
    /// </summary>
    public override int GetHashCode()
    {
        // Uses the stored date, so values that are equal under Equals hash alike.
        return _date.GetHashCode();
    }

    /// <summary>
    /// Converts the string representation to a <see cref="YearMonth"/>.
    /// </summary>
    /// <param name="s">String to convert</param>
    /// <param name="result">The converted value</param>
    public static bool TryParse([NotNullWhen(true)] string? s, out YearMonth result)
    {
        return TryParse(s, null, DateTimeStyles.None, out result);
    }

    /// <summary>
    /// Converts the string representation to a <see cref="YearMonth"/>.
    /// </summary>
    /// <param name="s">String to convert</param>
    /// <param name="provider">Provider specifying culture-specific format</param>
    /// <param name="style">Bitwise combination of enumeration values</param>
    /// <param name="result">The converted value</param>
    public static bool TryParse([NotNullWhen(true)] string? s, IFormatProvider? provider, DateTimeStyles style, out YearMonth result)
    {
        // The whole string must parse as a date under the given provider and styles; the private
        // constructor then drops the day it names.
        if (DateOnly.TryParse(s, provider, style, out DateOnly date))
        {
            result = new YearMonth(date);
            return true;
        }

        // On failure the out value is MinValue rather than a partial result.
        result = MinValue;
        return false;
    }

    /// <summary>
    /// Converts the ui-entered string representation to a <see cref="YearMonth"/>.
    /// </summary>
    /// <param name="s">String to convert, in the format 'MM/YYYY' or 'YYYY/MM'</param>
    /// <param name="result">The converted value</param>
    /// <returns>true if the string could be parsed, false otherwise</returns>
    public static bool TryParseFromEdit([NotNullWhen(true)] string? s, out YearMonth result)
    {
        int month = 0;
        result = default;

        // Exactly two pieces are required: '3/2024' passes, while '2024', '3/1/2024' and null or
        // empty input fail. An empty piece, as in '3/', later fails number parsing.
        if (string.IsNullOrEmpty(s) || s.Split(s_allowedSeparators) is not { Length: 2 } split)
        {
            return false;
        }

        // The month comes first when the configured year-month format is blank or starts with 'M';
        // any other leading character makes the year come first.
        bool monthFirst = string.IsNullOrWhiteSpace(DateResourceManager.DateTime_YearMonth) || DateResourceManager.DateTime_YearMonth[0] == 'M';

        string monthString = monthFirst ? split[0] : split[1];
        string yearString = monthFirst ? split[1] : split[0];

        // The month text has at most two characters and must be 1 to 12, so '03' passes while
        // '003', '0' and '13' fail.
        if (monthString.Length > 2 || !int.TryParse(monthString, out month) || month is < 1 or > 12)
        {
            return false;
        }

        // The year text has two to four characters and must be non-negative; zero is allowed only
        // as '00', so '000' and '0000' fail.
        if (yearString.Length is < 2 or > 4 || !int.TryParse(yearString, out int year) || year < 0 || (year == 0 && yearString.Length != 2))
        {
            return false;
        }

        if (year <= 99 && yearString.Length == 2)
        {
            // Two-digit years are windowed: 00 to 49 become 2000 to 2049 and 50 to 99 become 1900
            // to 1999, e.g. '24' gives 2024 and '75' gives 1975. A three-digit '024' stays year
            // 24.
            year += year < 50 ? 2000 : 1900;
        }

        result = new YearMonth(year, month);
        return true;
    }

    /// <summary>
    /// Converts the value of this instance to its string representation using the current culture-specific year/month format.
    /// </summary>
    public override string ToString()
    {
        // Formats the first-of-month date with the configured year-month pattern from
        // DateResourceManager.
        return _date.ToString(DateResourceManager.DateTime_YearMonth);
    }

    /// <summary>
    /// Converts the value of this instance to its string representation using the specified format.
    /// </summary>
    /// <param name="format">Standard or custom format string</param>
    public string ToString(string? format)
    {
        // The stored day is 1, so a format that includes the day prints it as the first.
        return _date.ToString(format);
    }

    /// <summary>
    /// Converts the value of this instance to its string representation using the specified format and culture.
    /// </summary>
    /// <param name="format">Standard or custom format string</param>
    /// <param name="formatProvider">Provider for culture-specific formatting</param>
    public string ToString(string? format, IFormatProvider? formatProvider)
    {
        return _date.ToString(format, formatProvider);
    }
}
