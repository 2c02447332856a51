/*
 * Matches anything outside the last 24 hours. Such a date can only grow older, so NextCheck
 * returns TimeSpan.MaxValue; the text comes from the base TimeDecayPattern.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class NotTodayDecayPattern : TimeDecayPattern
{
    public override bool IsMatch(DateTimeOffset date)
    {
        return !date.IsLast24Hours();
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        return TimeSpan.MaxValue;
    }
}
