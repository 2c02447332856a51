/*
 * Matches dates older than one year and shows a year count from InYears. The single-unit format is
 * used while the date is not older than two years. It is checked again on the date's next
 * anniversary.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class OlderThanThisYearDecayPattern : SingleUnitStringFormatPattern
{
    public override bool IsMatch(DateTimeOffset date)
    {
        return date.IsOlderThanOneYear();
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        var now = DateTimeOffset.Now;
        // Steps the date forward a whole year at a time until it is no longer before now, landing
        // on its next anniversary.
        while (date < now)
        {
            date = date.AddYears(1);
        }

        // Converted to local midnight on that day, so the wait ends at the start of the
        // anniversary day.
        var dateOffset = date.ToLocalDateOnly().ToDateTime(TimeOnly.MinValue);
        var nextCheckDate = dateOffset - now;

        // A wait of int.MaxValue milliseconds (about 24.8 days) or more is returned as
        // TimeSpan.MaxValue.
        return nextCheckDate.TotalMilliseconds >= int.MaxValue ? TimeSpan.MaxValue : nextCheckDate;
    }

    public override string DisplayText(DateTimeOffset date)
    {
        if (!string.IsNullOrWhiteSpace(SingleUnitStringFormat) && !date.IsOlderThanNumberOfYears(2))
        {
            return string.Format(SingleUnitStringFormat, DateToString(date));
        }

        return base.DisplayText(date);
    }

    protected override string DateToString(DateTimeOffset date)
    {
        return date.InYears().ToString();
    }
}
