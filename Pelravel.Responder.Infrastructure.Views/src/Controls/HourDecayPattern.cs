/*
 * Matches dates in the current hour, as IsCurrentHour decides, and shows elapsed minutes, using
 * the single-unit format at exactly one minute. It is checked again at each minute boundary of the
 * elapsed time.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class HourDecayPattern : SingleUnitStringFormatPattern
{
    public bool UsesMinutes { get; set; } = true;

    public override bool IsMatch(DateTimeOffset date)
    {
        return date.IsCurrentHour();
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        // If the seconds part of TimeDiff is 40, the next check comes in 60 - 40 = 20 seconds.
        return TimeSpan.FromMinutes(1) - TimeSpan.FromSeconds(TimeDecayPattern.TimeDiff(date).Seconds);
    }

    public override string DisplayText(DateTimeOffset date)
    {
        if (UsesMinutes && !string.IsNullOrWhiteSpace(SingleUnitStringFormat))
        {
            // The minutes part of TimeDiff. Since SingleUnitStringFormat falls back to
            // StringFormat, this branch also runs when only StringFormat is set.
            int minutes = TimeDecayPattern.TimeDiff(date).Minutes;
            if (minutes == 1)
            {
                return string.Format(SingleUnitStringFormat, DateToString(date));
            }
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date)
    {
        // With UsesMinutes off, the base date text is used instead of a count.
        return UsesMinutes ? TimeDecayPattern.TimeDiff(date).Minutes.ToString() : base.DateToString(date);
    }
}
