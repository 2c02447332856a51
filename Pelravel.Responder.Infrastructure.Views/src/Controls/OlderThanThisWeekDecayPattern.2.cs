/*
 * Shows dates that IsOlderThanCurrentWeek accepts as a count of weeks from DateHelper.InWeeks.
 * SingleUnitStringFormat is used for a count of one, and StringFormat otherwise.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class OlderThanThisWeekDecayPattern : SingleUnitStringFormatPattern
{
    public override bool IsMatch(DateTimeOffset date) =>
        date.IsOlderThanCurrentWeek();

    /// <summary>
    /// Looks seven days ahead of now and applies StartOfWeek to that point, keyed to the date's
    /// weekday. The wait returned is the span from now to that result.
    /// </summary>
    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        var now = DateTimeOffset.Now;
        var end = now.AddDays(7);
        var start = end.StartOfWeek(date.DayOfWeek);

        return start - now;
    }

    public override string DisplayText(DateTimeOffset date)
    {
        // Both conditions must hold. Otherwise a one-week count still goes through the plural
        // StringFormat path in the base class.
        if (!String.IsNullOrWhiteSpace(SingleUnitStringFormat) && date.InWeeks() == 1)
        {
            return string.Format(base.SingleUnitStringFormat, DateToString(date));
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date) =>
        DateHelper.InWeeks(date).ToString();
}
