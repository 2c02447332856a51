/*
 * Labels dates in the current week, using whole-day counts when UseDays is set, and asks to be
 * rechecked at the next local midnight, when the day count can change.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class ThisWeekDecayPattern : SingleUnitStringFormatPattern
{
    public bool UseDays { get; set; } = true;

    public override bool IsMatch(DateTimeOffset date) =>
        date.IsCurrentWeek();

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        var tomorrow = DateTime.Now.Date.AddDays(1);

        // At 22:30 this returns 1.5 hours, the time left before midnight.
        return tomorrow - DateTime.Now;
    }

    public override string DisplayText(DateTimeOffset date)
    {
        // Exactly one whole day uses the singular format, and DateToString then supplies the "1".
        if (UseDays && !String.IsNullOrWhiteSpace(SingleUnitStringFormat) && TimeDecayPattern.TimeDiff(date).Days == 1)
        {
            return string.Format(SingleUnitStringFormat, DateToString(date));
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date)
    {
        if (!UseDays)
        {
            return base.DateToString(date);
        }

        var diff = TimeDecayPattern.TimeDiff(date);

        return diff.Days.ToString();
    }
}
