/*
 * Picks the minutes-ago text for dates inside the current hour, as judged by IsCurrentHour. The
 * text is the minute component of the time elapsed since the date, formatted through StringFormat
 * or, for exactly one minute, through SingleUnitStringFormat. NextCheck times the next refresh to
 * the next whole-minute boundary of that elapsed time.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class HourDecayPattern : SingleUnitStringFormatPattern
{
    public bool UsesMinutes { get; set; } = true;

    public override bool IsMatch(DateTimeOffset date) =>
        date.IsCurrentHour();

    /// <summary>
    /// The wait is one minute minus the seconds component of the elapsed time. For example, 3 min
    /// 20 s elapsed gives 60 - 20 = 40 s, which is when the minute count next changes.
    /// </summary>
    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        var diff = TimeDecayPattern.TimeDiff(date);

        return TimeSpan.FromMinutes(1) - TimeSpan.FromSeconds(diff.Seconds);
    }

    public override string DisplayText(DateTimeOffset date)
    {
        // The singular format is used only when minutes are shown and a singular format is set.
        // Every other case, including an elapsed minute count of 0, goes to the StringFormat path
        // in the base class.
        if (UsesMinutes && !String.IsNullOrWhiteSpace(SingleUnitStringFormat))
        {
            var diff = TimeDecayPattern.TimeDiff(date);

            if (diff.Minutes == 1)
            {
                return string.Format(base.SingleUnitStringFormat, DateToString(date));
            }
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date)
    {
        // With UsesMinutes off, the text comes from DateFormat in the base class instead of from a
        // count.
        if (!UsesMinutes)
        {
            return base.DateToString(date);
        }

        var diff = TimeDecayPattern.TimeDiff(date);

        return diff.Minutes.ToString();
    }
}
