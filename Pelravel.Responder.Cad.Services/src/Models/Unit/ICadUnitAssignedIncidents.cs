/*
 * A unit's incident assignments: the main assigned incident, the stacked ones and all of them
 * together, with an AssignmentsUpdated event. Queries report whether there are any assignments and
 * whether the unit is assigned with the current unit, optionally leaving out one incident by id.
 */
using Pelravel.Responder.Infrastructure.Util.Filtering;
using System;
using System.Collections.Generic;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitAssignedIncidents : IFilterable
{
    event EventHandler AssignmentsUpdated;

    ICadUnitAssignedIncident AssignedIncident { get; }
    IReadOnlyCollection<ICadUnitAssignedIncident> StackedIncidents { get; }
    IReadOnlyCollection<ICadUnitAssignedIncident> AllIncidents { get; }

    bool HasAssignments();
    bool IsAssignedWithCurrent();
    bool IsAssignedWithCurrentExcluding(string excludeIncidentId);
}
