/*
 * Matches dates within WithinMinutes of now, so they can be shown with a fixed text such as "now".
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class NowDecayPattern : TimeDecayPattern
{
    public int WithinMinutes { get; set; } = 1;

    public override bool IsMatch(DateTimeOffset date) =>
        date.IsWithinOffset(TimeSpan.FromMinutes(WithinMinutes));

    /// <summary>
    /// This is the time left in the window. For example, WithinMinutes = 1 and 20 s elapsed gives
    /// 40 s.
    /// </summary>
    public override TimeSpan NextCheck(DateTimeOffset date) =>
        TimeSpan.FromMinutes(WithinMinutes) - TimeDiff(date);
}
