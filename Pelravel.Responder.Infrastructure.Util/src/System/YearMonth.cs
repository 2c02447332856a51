/*
 * A year and month are stored as a DateOnly pinned to day 1, so equality, ordering, hashing and
 * month or year arithmetic all come from DateOnly. Because the day never varies, comparing the
 * inner dates compares year-months. Parsing accepts any full date DateOnly understands and drops
 * the day.
 */
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace System;

/// <summary>
/// <para>Represents the date (<see cref="Year">Year</see> and <see cref="Month">Month</see>) without day component.</para>
/// <para>Has the same Year, and Month properties, and inherits the same functions as DateOnly.</para>
/// </summary>
public struct YearMonth(int year, int month) : IComparable, IComparable<YearMonth>, IEquatable<YearMonth>
{
    /// <summary>
    /// A month outside 1 to 12 or a year outside 1 to 9999 throws from the DateOnly constructor.
    /// The default struct value holds 0001-01-01, so it equals MinValue.
    /// </summary>
    private readonly DateOnly _date = new(year, month, 1);

    private YearMonth(DateOnly date) : this(date.Year, date.Month) { }

    public int Year => _date.Year;

    public int Month => _date.Month;

    private const string DefaultFormat = "MM-yyyy";

    public static YearMonth MinValue => new(DateOnly.MinValue);

    public static YearMonth MaxValue => new(DateOnly.MaxValue);

    /// <summary>
    /// Results outside 0001-01 to 9999-12 throw, as DateOnly's own AddMonths and AddYears do.
    /// </summary>
    public YearMonth AddMonths(int value) => new(_date.AddMonths(value));

    public YearMonth AddYears(int value) => new(_date.AddYears(value));

    public static bool operator ==(YearMonth left, YearMonth right) => left._date == right._date;

    public static bool operator !=(YearMonth left, YearMonth right) => left._date != right._date;

    public static bool operator >(YearMonth left, YearMonth right) => left._date > right._date;

    public static bool operator >=(YearMonth left, YearMonth right) => left._date >= right._date;

    public static bool operator <(YearMonth left, YearMonth right) => left._date < right._date;

    public static bool operator <=(YearMonth left, YearMonth right) => left._date <= right._date;

    public static YearMonth FromDateTime(DateTime dateTime) => new(dateTime.Year, dateTime.Month);

    #region Interface Implementations

    public int CompareTo(YearMonth value) => _date.CompareTo(value._date);

    public int CompareTo(object value) => value is YearMonth other ? _date.CompareTo(other._date) : _date.CompareTo(value);

    public bool Equals(YearMonth value) => _date.Equals(value._date);

    public override bool Equals([NotNullWhen(true)] object value) => value is YearMonth month && Equals(month);

    public override int GetHashCode() => _date.GetHashCode();

    #endregion

    public static bool TryParse([NotNullWhen(true)] string s, out YearMonth result) => TryParse(s, null, DateTimeStyles.None, out result);

    public static bool TryParse([NotNullWhen(true)] string s, IFormatProvider provider, DateTimeStyles style, out YearMonth result)
    {
        if (DateOnly.TryParse(s, provider, style, out var dt))
        {
            result = new YearMonth(dt);
            return true;
        }
        // A failed parse still assigns MinValue to result and returns false.
        result = MinValue;
        return false;
    }

    public override string ToString()
    {
        // For example, 2021/2 prints as 02-2021.
        return _date.ToString(DefaultFormat);
    }

    public string ToString(string format)
    {
        return _date.ToString(format);
    }

    /// <summary>
    /// Custom formats see day 1, so a pattern containing dd prints 01.
    /// </summary>
    public string ToString(string format, IFormatProvider formatProvider)
    {
        return _date.ToString(format, formatProvider);
    }
}
