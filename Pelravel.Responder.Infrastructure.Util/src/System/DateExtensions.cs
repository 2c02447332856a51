/*
 * Extension helpers that cut dates down to their month, year or decade, find the start of a week,
 * and convert between DateTimeOffset, DateTime and DateOnly. They also add days, months, years or
 * time spans without leaving the DateOnly or DateTimeOffset range. At the limits, AddTimeSpanSafe
 * clamps to MinValue or MaxValue, while the DateOnly variants return the input unchanged. Results
 * depend only on the arguments, except where a method reads the clock, the local time zone or the
 * current culture.
 */
using System.Globalization;
using Pelravel.Responder.Infrastructure.Util.Date;

// ReSharper disable once CheckNamespace
namespace System;

public static class DateExtensions
{
    /// <summary>
    /// <para>Converts the specified date to DateOnly with default day 1.</para>
    /// <para>2021-01-15 &#8586; 2021-01-01</para>
    /// <para>2021-02-05 &#8586; 2021-02-01</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static DateOnly ToYearMonthOnly(this DateOnly date)
    {
        return new DateOnly(date.Year, date.Month, 1);
    }

    /// <summary>
    /// <para>Converts the specified date to YearMonth.</para>
    /// <para>2021-01-15 &#8586; 2021/1</para>
    /// <para>2021-02-05 &#8586; 2021/2</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static YearMonth ToYearMonth(this DateTimeOffset date)
    {
        // Year and Month come from the offset's own clock time, with no conversion to local time
        // or UTC first.
        return new YearMonth(date.Year, date.Month);
    }

    /// <summary>
    /// <para>Converts the specified date to DateOnly with default day and month 1.</para>
    /// <para>2021-01-15 &#8586; 2021-01-01</para>
    /// <para>2021-02-05 &#8586; 2021-01-01</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static DateOnly ToYearOnly(this DateOnly date)
    {
        return new DateOnly(date.Year, 1, 1);
    }

    #region First day of week

    /// <summary>
    /// <para>Gets the first day of the week for the specified date. (DateOnly)</para>
    /// <para>If no dayOfWeek is specified, the first day of week will be based on CultureInfo.</para>
    /// <para>For instance, the result of date 2021-07-26 is 2021-07-25 if the dayOfWeek is Sunday - it has last date precedence i.g. 07-26 to 07-25.</para>
    /// <para>If the computed date is minDate - current date will be returned.</para>
    /// <para>If the computed date is maxDate - first day of the week will be result.</para>
    /// </summary>
    /// <param name="date"></param>
    /// <param name="dayOfWeek"></param>
    /// <returns></returns>
    public static DateOnly FirstDayOfWeek(this DateOnly date, DayOfWeek? dayOfWeek = null)
    {
        // Dates within the first seven days after DateOnly.MinValue are returned as they are,
        // because stepping back up to six days could go before the earliest DateOnly.
        var configuredMaxDate = DateOnly.MinValue.AddDays(7);
        if (date < configuredMaxDate)
        {
            return date;
        }
        // A null dayOfWeek is read from the current culture on every call, so the result can
        // change with the thread culture.
        dayOfWeek = dayOfWeek ?? CultureInfo.CurrentCulture.DateTimeFormat.FirstDayOfWeek;
        // The difference runs from -6 to 6, and positive values are moved back a week, so the
        // result is never after date. Example: Monday 2021-07-26 with Saturday gives 6 - 1 = 5,
        // then -2, so 2021-07-24.
        var dayOffset = dayOfWeek.Value - date.DayOfWeek;
        if (dayOffset > 0)
        {
            dayOffset -= 7;
        }
        return date.AddDays(dayOffset);
    }

    #endregion

    #region First date in decade

    /// <summary>
    /// <para>Gets first year-month of the decade for the current date (ie. 05/2021 -&#8586; 01/2020).</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static DateOnly FirstDateInDecade(this DateOnly date)
    {
        // 2021 gives floor(202.1) * 10 = 2020, so 2020-01-01. Years 1 to 9 would give 0, which
        // Math.Max lifts to 1 because DateOnly has no year 0.
        return new DateOnly(Math.Max(1, (int)(Math.Floor(date.Year / (double)10) * 10f)), 1, 1);
    }

    #endregion

    #region System time - Local time

    /// <summary>
    /// <para>Returns the local date based on the system date/time.</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static DateOnly ToLocalDateOnly(this DateTimeOffset date)
    {
        // The value is moved to the machine's local zone before the time is dropped, so 23:30 UTC
        // can become the next calendar day east of UTC.
        return DateOnly.FromDateTime(date.ToLocalTime().DateTime);
    }

    /// <summary>
    /// <para>Returns the local time based on the system date/time.</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static TimeOnly ToLocalTimeOnly(this DateTimeOffset date)
    {
        return TimeOnly.FromDateTime(date.ToLocalTime().DateTime);
    }
    #endregion

    public static bool IsFuture(this DateTimeOffset date)
    {
        // Each call reads the clock separately, so a value exactly equal to now is neither future
        // nor past.
        return date > DateTimeOffset.Now;
    }

    public static bool IsPast(this DateTimeOffset date)
    {
        return date < DateTimeOffset.Now;
    }

    #region AddTimeSpan
    /// <summary>
    /// <para>Adds the specified Timespan to the current date.</para>
    /// <para>If the computed date is minDate - minDate will be returned.</para>
    /// <para>If the computed date is maxDate - maxDate will be returned.</para>
    /// </summary>
    /// <param name="dateTimeOffset"></param>
    /// <param name="timeSpan"></param>
    /// <returns></returns>
    public static DateTimeOffset AddTimeSpanSafe(this DateTimeOffset dateTimeOffset, TimeSpan timeSpan)
    {
        // A zero span takes the second branch, and the result is always the input itself.
        if (TimeSpan.Zero < timeSpan)
        {
            // Comparing against MaxValue - timeSpan before adding avoids the exception that
            // DateTimeOffset addition throws past MaxValue.
            var MaxValue = DateTimeOffset.MaxValue - timeSpan;
            if (dateTimeOffset >= MaxValue)
            {
                return DateTimeOffset.MaxValue;
            }
            return dateTimeOffset + timeSpan;
        }
        // For a negative span, MinValue - timeSpan is MinValue plus the span's length, which is
        // the earliest input that can take the whole span.
        var MinValue = DateTimeOffset.MinValue - timeSpan;
        if (dateTimeOffset <= MinValue)
        {
            return DateTimeOffset.MinValue;
        }
        return dateTimeOffset + timeSpan;
    }
    #endregion

    #region AddDate
    /// <summary>
    /// <para>Adds the specified date and duration to the current day month and year.</para>
    /// <para>If the computed date is minDate - current date will be returned.</para>
    /// <para>If the computed date is maxDate - current date will be returned.</para>
    /// </summary>
    /// <param name="date"></param>
    /// <param name="days"></param>
    /// <returns></returns>
    public static DateOnly AddDaysSafe(this DateOnly date, int days)
    {
        // Out-of-range results are not clamped; the original date comes back. Example: days -10
        // sets the bound to 0001-01-11, so 0001-01-05 is returned unchanged.
        if (days < 0)
        {
            var MinValue = DateOnly.MinValue.AddDays(-days);
            if (date < MinValue)
            {
                return date;
            }
            return date.AddDays(days);
        }
        // A day count of zero or more is checked against MaxValue minus that many days, so the add
        // runs only when the result stays in range.
        var MaxValue = DateOnly.MaxValue.AddDays(-days);
        if (date > MaxValue)
        {
            return date;
        }
        return date.AddDays(days);
    }

    /// <summary>
    /// <para>Adds the specified date and duration to the current day month and year.</para>
    /// <para>If the computed date is minDate - current date will be returned.</para>
    /// <para>If the computed date is maxDate - current date will be returned.</para>
    /// </summary>
    /// <param name="date"></param>
    /// <param name="months"></param>
    /// <returns></returns>
    public static DateOnly AddMonthsSafe(this DateOnly date, int months)
    {
        if (months < 0)
        {
            var MinValue = DateOnly.MinValue.AddMonths(-months);
            if (date < MinValue)
            {
                return date;
            }
            // DateOnly's end-of-month rule still applies, so 2021-03-31 minus one month gives
            // 2021-02-28.
            return date.AddMonths(months);
        }
        var MaxValue = DateOnly.MaxValue.AddMonths(-months);
        if (date > MaxValue)
        {
            return date;
        }
        return date.AddMonths(months);
    }

    /// <summary>
    /// <para>Adds the specified date and duration to the current day month and year.</para>
    /// <para>If the computed date is minDate - current date will be returned.</para>
    /// <para>If the computed date is maxDate - current date will be returned.</para>
    /// </summary>
    /// <param name="date"></param>
    /// <param name="years"></param>
    /// <returns></returns>
    public static DateOnly AddYearsSafe(this DateOnly date, int years)
    {
        // As with days and months, a count that would leave the range returns date untouched.
        // Adding years to 29 February lands on 28 February in a non-leap year.
        if (years < 0)
        {
            var MinValue = DateOnly.MinValue.AddYears(-years);
            if (date < MinValue)
            {
                return date;
            }
            return date.AddYears(years);
        }
        var MaxValue = DateOnly.MaxValue.AddYears(-years);
        if (date > MaxValue)
        {
            return date;
        }
        return date.AddYears(years);
    }
    #endregion

    /// <summary>
    /// <para>Returns the entire date portion of a that specified value.</para>
    /// <para>The value's date fields (year, month, day).</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns></returns>
    public static DateOnly ToDateOnly(this DateTime date)
    {
        return DateOnly.FromDateTime(date);
    }

    #region ToLocalDateTime

    /// <summary>
    /// <para>Converts a nullable DateOnly value to a DateTime value with midnight local time.</para>
    /// </summary>
    /// <param name="date"></param>
    /// <returns>DateTime value representing local midnight.</returns>
    public static DateTime? ToLocalDateTime(this DateOnly? date)
    {
        // A null input yields null. Otherwise the result is midnight with DateTimeKind.Local, and
        // no time zone conversion is applied.
        return date?.ToDateTime(TimeOnly.MinValue, DateTimeKind.Local);
    }
    #endregion
}
