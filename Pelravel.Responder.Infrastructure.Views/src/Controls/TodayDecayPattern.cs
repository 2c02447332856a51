/*
 * Matches dates within the last 24 hours, as IsLast24Hours decides, and asks to be checked again
 * one day later; its text comes from the base TimeDecayPattern.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class TodayDecayPattern : TimeDecayPattern
{
    public override bool IsMatch(DateTimeOffset date)
    {
        return date.IsLast24Hours();
    }

    public override TimeSpan NextCheck(DateTimeOffset date)
    {
        return DateTime.Now.AddDays(1) - DateTime.Now;
    }
}
