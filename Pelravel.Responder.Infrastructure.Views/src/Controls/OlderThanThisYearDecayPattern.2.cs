/*
 * Shows dates that IsOlderThanOneYear accepts as a count of years from DateHelper.InYears.
 * NextCheck schedules the next refresh at local midnight of the date's next anniversary, and gives
 * up on spans too long to wait for.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class OlderThanThisYearDecayPattern : SingleUnitStringFormatPattern
{
    public override bool IsMatch(DateTimeOffset date) =>
        date.IsOlderThanOneYear();
    
    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        // Captured once, so the loop and the subtraction below measure against the same instant.
        var now = DateTimeOffset.Now;
        
        // If date is more than a year ago, then add a year until we get to this year
        while (date < now)
        {
            // Stepping by whole years lands on the first anniversary that is not before now. For
            // example, a date two and a half years back ends about half a year ahead.
            date = date.AddYears(1);
        }

        var nextDate = date.ToLocalDateOnly();

        // The DateTime built here has an unspecified Kind, so the conversion to DateTimeOffset
        // applies the local offset, which yields local midnight of the anniversary.
        var ts = (DateTimeOffset)nextDate.ToDateTime(TimeOnly.MinValue) - now;

        // Int32.MaxValue milliseconds is about 24.8 days. Any longer span is returned as
        // TimeSpan.MaxValue instead of as the exact wait.
        if (ts.TotalMilliseconds < Int32.MaxValue)
        {
            return ts;
        }

        return TimeSpan.MaxValue;
    }

    public override string DisplayText(DateTimeOffset date)
    {
        // Dates that are not older than two years use the singular format. Older dates use
        // StringFormat.
        if (!String.IsNullOrWhiteSpace(SingleUnitStringFormat) && date.IsOlderThanNumberOfYears(2) == false)
        {
            return string.Format(SingleUnitStringFormat, DateToString(date));
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date) =>
        DateHelper.InYears(date).ToString();
}
