/*
 * Computes the whole years of age between a birth date and a later date, optionally with the days
 * since the last birthday, and returns null when the birth falls after the date. Both public
 * methods rely on the private year calculation, which also performs that ordering check. The days
 * variant then measures from the birthday's anniversary in the date's year, or in the year before
 * when that anniversary has not yet been reached.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Util.Date;

/// <summary>
/// Represents an age in years and days.
/// </summary>
/// <remarks>
/// Creates a new instance of <see cref="Age"/>.
/// </remarks>
/// <param name="years">Number of years</param>
/// <param name="days">Number of days</param>
public struct Age(int years, int days)
{
    /// <summary>
    /// Number of years.
    /// </summary>
    public int Years { get; } = years;

    /// <summary>
    /// Number of days since last birthday.
    /// </summary>
    public int Days { get; } = days;

    /// <summary>
    /// Calculates the age in years on a given date.
    /// </summary>
    /// <param name="dateOfBirth">Date of birth</param>
    /// <param name="date">Date to calculate age on</param>
    /// <returns>Age in years, or null if <paramref name="dateOfBirth"/> is after <paramref name="date"/></returns>
    public static Age? AgeInYearsOnDate(DateOnly dateOfBirth, DateOnly date)
    {
        // Days is always 0 here; only the year count is filled.
        if (AgeInYears(dateOfBirth, date) is { } years)
        {
            return new Age(years, 0);
        }

        return null;
    }

    /// <summary>
    /// Calculates the age in years and days on a given date.
    /// </summary>
    /// <param name="dateOfBirth">Date of birth</param>
    /// <param name="date">Date to calculate age on</param>
    /// <returns>Age in years and days, or null</returns>
    public static Age? AgeInYearsAndDaysOnDate(DateOnly dateOfBirth, DateOnly date)
    {
        if (AgeInYears(dateOfBirth, date) is { } years)
        {
            int days;
            DateOnly dobInDateYear = AnniversaryIn(dateOfBirth, date.Year);

            // Example: a person born 2000-03-10 has an anniversary on day 70 of 2024. On
            // 2024-03-15 (day 75) days is 5. On 2024-03-05 (day 65) the else branch counts from
            // 2023-03-10 and gives 361.
            if (dobInDateYear.DayOfYear <= date.DayOfYear)
            {
                //If we have crossed the DOB this year then the days are the difference
                days = date.DayOfYear - dobInDateYear.DayOfYear;
            }
            else
            {
                //If we have not crossed DOB this year then days are counted from
                //the DOB anniversary in the previous year
                DateOnly dobInPreviousYear = AnniversaryIn(dateOfBirth, date.Year - 1);
                days = date.DayNumber - dobInPreviousYear.DayNumber;
            }

            return new Age(years, days);
        }

        return null;
    }

    /// <summary>
    /// Calculates the age in years on a given date.
    /// </summary>
    /// <param name="dateOfBirth">Date of birth</param>
    /// <param name="date">Date to calculate age on</param>
    /// <returns>Age in years, or null if <paramref name="dateOfBirth"/> is after <paramref name="date"/></returns>
    private static int? AgeInYears(DateOnly dateOfBirth, DateOnly date)
    {
        // The year difference is reduced by one when the date's month and day come before the
        // birth month and day; e.g. born 2000-05-20 gives 23 on 2024-05-19 and 24 on 2024-05-20.
        if (dateOfBirth > date)
        {
            //Sanity check
            return null;
        }
        // Years between
        int result = date.Year - dateOfBirth.Year;
        // If the current month + day is before the second date's month + day, subtract 1 from the years between
        return date.Month < dateOfBirth.Month || (date.Month == dateOfBirth.Month && date.Day < AnniversaryIn(dateOfBirth, date.Year).Day)
            ? result - 1
            : result;
    }

    /// <summary>
    /// The birthday's anniversary in the given year. The day is clamped to the month's length, so a
    /// 29 February birthday maps to 28 February in non-leap years instead of throwing.
    /// </summary>
    private static DateOnly AnniversaryIn(DateOnly dateOfBirth, int year) =>
        new(year, dateOfBirth.Month, Math.Min(dateOfBirth.Day, DateTime.DaysInMonth(year, dateOfBirth.Month)));
}
