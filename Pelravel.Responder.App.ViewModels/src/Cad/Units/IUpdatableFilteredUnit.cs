/*
 * Adds the monitor search filter to unit badge data, and then adds an event that signals updates.
 */
using System;
using Pelravel.Responder.App.ViewModels.Cad.Monitor.Filter;

namespace Pelravel.Responder.App.ViewModels.Cad.Units;

public interface IUnitBadgeInfoFiltered : IUnitBadgeInfo
{
    CadMonitorSearchFilter Filter { get; }
}

public interface IUpdatableFilteredUnit : IUnitBadgeInfoFiltered
{
    event EventHandler Updated;
}
