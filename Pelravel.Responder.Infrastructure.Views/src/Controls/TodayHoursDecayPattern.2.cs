/*
 * Extends the today pattern to show a whole-hour count. SingleHourStringFormat is used for one
 * hour and StringFormat for every other count, and refreshes are timed to hour boundaries.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TodayHoursDecayPattern : TodayDecayPattern
{
    public string SingleHourStringFormat { get; set; }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        var diff = TimeDecayPattern.TimeDiff(date);

        // The wait is one hour minus the minutes component of the elapsed time. For example, 2 h
        // 15 min elapsed gives a wait of 45 min.
        return TimeSpan.FromHours(1) - TimeSpan.FromMinutes(diff.Minutes);
    }

    public override string DisplayText(DateTimeOffset date)
    {
        var diff = TimeDecayPattern.TimeDiff(date);
        // Rounded down, so 90 minutes counts as 1 hour and 59 minutes counts as 0.
        var hours = Math.Floor(diff.TotalHours);

        if (hours >= 1 && hours < 2)
        {
            return string.Format(SingleHourStringFormat, hours);
        }

        // Counts of 0 and of 2 or more both use StringFormat.
        return string.Format(StringFormat, hours);
    }
}
