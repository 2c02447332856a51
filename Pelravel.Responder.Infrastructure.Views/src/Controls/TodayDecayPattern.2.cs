/*
 * Matches dates for which IsLast24Hours is true. The date is shown through the base DateFormat,
 * and a refresh is asked for about a day later.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TodayDecayPattern : TimeDecayPattern
{
    public override bool IsMatch(DateTimeOffset date) =>
        date.IsLast24Hours();

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        // DateTime.Now is read twice, so the result is one day minus the few ticks that pass
        // between the reads.
        return DateTime.Now.AddDays(1) - DateTime.Now;
    }
}
