/*
 * Shows whole hours elapsed within the last 24 hours, with a separate format when exactly one
 * whole hour has passed, and asks to be checked again at the next hour boundary.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TodayHoursDecayPattern : TodayDecayPattern
{
    private string? _singleHourStringFormat;

    public string? SingleHourStringFormat
    {
        // Falls back to StringFormat when unset or empty.
        get => string.IsNullOrEmpty(_singleHourStringFormat) ? StringFormat : _singleHourStringFormat;
        set => _singleHourStringFormat = value;
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        // If the minutes part of TimeDiff is 25, the next check comes in 60 - 25 = 35 minutes.
        return TimeSpan.FromHours(1) - TimeSpan.FromMinutes(TimeDecayPattern.TimeDiff(date).Minutes);
    }

    public override string DisplayText(DateTimeOffset date)
    {
        var diff = TimeDecayPattern.TimeDiff(date);
        // Rounded down: 1.7 hours gives 1 and the single-hour format; 5.2 gives 5 and
        // StringFormat; 0.4 gives 0 and also StringFormat.
        var hourDiff = Math.Floor(diff.TotalHours);

        if (hourDiff >= 1 && hourDiff < 2)
        {
            return string.Format(SingleHourStringFormat, hourDiff);
        }

        return string.Format(StringFormat, hourDiff);
    }
}
