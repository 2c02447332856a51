/*
 * Works out an age on a given date as whole years, optionally plus the days since the last
 * birthday. Both public methods return null when the birth date is after the date.
 */
namespace System;

public struct Age(int years, int days)
{
    public int Years { get; } = years;

    public int Days { get; } = days;

    public static Age? AgeInYearsOnDate(DateOnly dateOfBirth, DateOnly date)
    {
        var years = AgeInYears(dateOfBirth, date);
        if (years.HasValue)
        {
            return new Age(years.Value, 0);
        }
        return null;
    }

    public static Age? AgeInYearsAndDaysOnDate(DateOnly dateOfBirth, DateOnly date)
    {
        var years = AgeInYears(dateOfBirth, date);
        if (!years.HasValue)
        {
            return null;
        }
        var daysOffset = 0;
        // Clamping the day keeps a 29 February birthday valid as 28 February when the date's year
        // is not a leap year.
        var dobAdjusted = new DateOnly(date.Year, dateOfBirth.Month, Math.Min(dateOfBirth.Day, DateTime.DaysInMonth(date.Year, dateOfBirth.Month)));
        // Example: born 2000-03-10 with date 2024-03-05 gives 23 years and 361 days since
        // 2023-03-10.
        daysOffset = dobAdjusted.DayOfYear <= date.DayOfYear
            ? date.DayOfYear - dobAdjusted.DayOfYear
            : date.DayNumber - new DateOnly(date.Year - 1, dateOfBirth.Month, Math.Min(dateOfBirth.Day, DateTime.DaysInMonth(date.Year - 1, dateOfBirth.Month))).DayNumber;
        return new Age(years.Value, daysOffset);
    }

    private static int? AgeInYears(DateOnly dateOfBirth, DateOnly date)
    {
        if (dateOfBirth > date)
        {
            return null;
        }
        var s = (date.Year - dateOfBirth.Year) - ((date.Month < dateOfBirth.Month) || ((date.Month == dateOfBirth.Month) && (date.Day < Math.Min(dateOfBirth.Day, DateTime.DaysInMonth(date.Year, date.Month)))) ? 1 : 0);
        return s;
    }
}
