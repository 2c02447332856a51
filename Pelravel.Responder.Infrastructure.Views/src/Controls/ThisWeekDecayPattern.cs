/*
 * Matches dates in the current week and shows a day count, with the single-unit format when
 * exactly one day has passed. It is checked again at the next local midnight.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ThisWeekDecayPattern : SingleUnitStringFormatPattern
{
    public bool UseDays { get; set; } = true;

    public override bool IsMatch(DateTimeOffset date)
    {
        return date.IsCurrentWeek();
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        var dateTimeNew = DateTime.Now.Date;
        // From tomorrow's local midnight minus now; at 22:30 that gives 1 hour 30 minutes.
        return dateTimeNew.AddDays(1.0) - DateTime.Now;
    }

    public override string DisplayText(DateTimeOffset date)
    {
        if (UseDays && !string.IsNullOrWhiteSpace(SingleUnitStringFormat))
        {
            // The days part of TimeDiff. Because SingleUnitStringFormat falls back to
            // StringFormat, this branch also runs when only StringFormat is set.
            int days = TimeDecayPattern.TimeDiff(date).Days;
            if (days == 1)
            {
                return string.Format(SingleUnitStringFormat, DateToString(date));
            }
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date)
    {
        // With UseDays off, the base date text is used instead of a count.
        return UseDays ? TimeDecayPattern.TimeDiff(date).Days.ToString() : base.DateToString(date);
    }
}
