/*
 * Matches dates for which IsLast24Hours is false. The date is then shown once through the base
 * DateFormat, because NextCheck asks for no further refresh.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Helpers;

using System;

namespace Pelravel.Responder.Infrastructure.Views.Controls;

public class NotTodayDecayPattern : TimeDecayPattern
{
    public override bool IsMatch(DateTimeOffset date) =>
        date.IsLast24Hours() == false;

    public override TimeSpan NextCheck(DateTimeOffset date) =>
        TimeSpan.MaxValue; //Just show the date when it happened
}
