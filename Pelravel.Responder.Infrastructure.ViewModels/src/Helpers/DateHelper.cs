/*
 * Extension methods that classify a DateTimeOffset against the current local time. A week counts
 * as seven days and a year as 52 weeks.
 */
using System;

namespace Pelravel.Responder.Infrastructure.ViewModels.Helpers;

public static class DateHelper
{
    public const int DaysInWeek = 7;
    public const int WeeksInYear = 52;

    public static bool IsLast24Hours(this DateTimeOffset date)
    {
        // Duration() makes the difference absolute, so dates up to a day in the future also pass.
        return date.IsWithinOffset(TimeSpan.FromDays(1));
    }

    public static bool IsCurrentWeek(this DateTimeOffset date)
    {
        // This is a rolling window, not a calendar week. It is true when today is at most seven
        // days after the given date, so every future date passes. Example: for a date three days
        // ago, that date plus seven is four days ahead, so the result is true.
        var now = DateTimeOffset.Now.Date;
        var next = date.Date.AddDays(DaysInWeek);

        return now <= next;
    }

    public static bool IsOlderThanCurrentWeek(this DateTimeOffset date)
    {
        var now = DateTimeOffset.Now.Date;
        var diff = now.AddDays(-DaysInWeek);

        return date.Date < diff;
    }

    public static bool IsOlderThanOneYear(this DateTimeOffset date)
    {
        return date.IsOlderThanNumberOfYears(1);
    }

    public static bool IsCurrentHour(this DateTimeOffset date)
    {
        return date.IsWithinOffset(TimeSpan.FromHours(1));
    }

    public static bool IsWithinOffset(this DateTimeOffset date, TimeSpan offset)
    {
        var result = (date - DateTimeOffset.Now).Duration();
        return result <= offset;
    }

    public static bool IsOlderThanNumberOfYears(this DateTimeOffset date, int years)
    {
        return date.InYears() >= years;
    }

    public static int InYears(this DateTimeOffset date)
    {
        // Uses integer division on whole weeks. A date 364 days old gives 52 weeks and so one
        // year; a date 363 days old gives 51 weeks and so zero.
        return date.InWeeks() / WeeksInYear;
    }

    public static int InWeeks(this DateTimeOffset date)
    {
        return (DateTimeOffset.Now - date).Days / DaysInWeek;
    }

    public static DateTimeOffset StartOfWeek(this DateTimeOffset date, DayOfWeek startOfWeek)
    {
        // Example: a Wednesday (3) with Monday (1) as the week start gives (7+2)%7=2, so it steps
        // back two days. A Sunday (0) gives (7-1)%7=6. Adding 7 keeps the value non-negative
        // before the modulo, and .Date drops the time of day.
        int diff = (DaysInWeek + (date.DayOfWeek - startOfWeek)) % DaysInWeek;
        return date.AddDays(-1 * diff).Date;
    }
}
