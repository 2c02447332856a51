/*
 * Matches dates within WithinMinutes of now (1 unless set) and asks to be checked again when that
 * window runs out.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class NowDecayPattern : TimeDecayPattern
{
    public int WithinMinutes { get; set; } = 1;

    public override bool IsMatch(DateTimeOffset date)
    {
        return date.IsWithinOffset(TimeSpan.FromMinutes(WithinMinutes));
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        // With WithinMinutes 1 and a TimeDiff of 20 seconds, the next check comes in 40 seconds.
        return TimeSpan.FromMinutes(WithinMinutes) - TimeDecayPattern.TimeDiff(date);
    }
}
