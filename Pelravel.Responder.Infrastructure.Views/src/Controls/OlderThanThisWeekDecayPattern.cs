/*
 * Matches dates older than the current week and shows a count of weeks from InWeeks, using the
 * single-unit format when that count is 1.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class OlderThanThisWeekDecayPattern : SingleUnitStringFormatPattern
{
    public override bool IsMatch(DateTimeOffset date)
    {
        return date.IsOlderThanCurrentWeek();
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        var now = DateTimeOffset.Now;
        // Passes the date's weekday to StartOfWeek on the moment seven days from now, and
        // subtracts now to get the wait.
        return now.AddDays(7).StartOfWeek(date.DayOfWeek) - now;
    }

    public override string DisplayText(DateTimeOffset date)
    {
        if (!string.IsNullOrWhiteSpace(SingleUnitStringFormat) && date.InWeeks() == 1)
        {
            return string.Format(SingleUnitStringFormat, DateToString(date));
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date)
    {
        return date.InWeeks().ToString();
    }
}
