/*
 * Extension helpers that classify a date against the current local time and round a date down to
 * the start of a week.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Helpers;

public static class DateHelper
{
    public const int DaysInWeek = 7;
    public const int WeeksInYear = 52;

    public static bool IsLast24Hours(this DateTimeOffset date)
    {
        // IsWithinOffset uses the absolute difference, so dates up to 24 hours in the future also
        // count.
        return IsWithinOffset(date, TimeSpan.FromDays(1));
    }

    public static bool IsCurrentWeek(this DateTimeOffset date)
    {
        // True while today is no more than seven days after the date's calendar day. A date on the
        // 1st stays true through the 8th, and any future date is true.
        var last = DateTimeOffset.Now.Date;
        var first = date.Date.AddDays(DaysInWeek);

        return last <= first;
    }
    public static bool IsOlderThanCurrentWeek(this DateTimeOffset date)
    {
        var last = DateTimeOffset.Now.Date;
        var first = last.AddDays(-DaysInWeek);

        return date.Date < first;
    }

    public static bool IsOlderThanOneYear(this DateTimeOffset date)
    {
        return IsOlderThanNumberOfYears(date, 1);
    }

    public static bool IsCurrentHour(this DateTimeOffset date)
    {
        return IsWithinOffset(date, TimeSpan.FromHours(1));
    }

    public static bool IsWithinOffset(this DateTimeOffset date, TimeSpan offset)
    {
        return (date - DateTimeOffset.Now).Duration() <= offset;
    }

    public static bool IsOlderThanNumberOfYears(this DateTimeOffset date, int years)
    {
        return InYears(date) >= years;
    }

    /// <summary>
    /// Years are whole 52-week blocks of whole weeks: 400 days ago gives 57 weeks and 1 year, while
    /// 363 days ago gives 51 weeks and 0 years.
    /// </summary>
    public static int InYears(this DateTimeOffset date)
    {
        return InWeeks(date) / WeeksInYear;
    }

    public static int InWeeks(this DateTimeOffset date)
    {
        return (DateTimeOffset.Now - date).Days / DaysInWeek;
    }

    public static DateTimeOffset StartOfWeek(this DateTimeOffset date, DayOfWeek startOfWeek)
    {
        // Counts the days back to the requested weekday. Wednesday with a Monday start gives (7 +
        // 2) % 7 = 2, and Sunday gives (7 - 1) % 7 = 6.
        var diff = (7 + (date.DayOfWeek - startOfWeek)) % 7;

        return date.AddDays(-1 * diff).Date;
    }
}
