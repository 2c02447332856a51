/*
 * Units assigned to an incident, with an optional primary unit. AssignmentsChanged carries
 * CadAssignmentChangeEventArgs, while UnitStatusChanged carries none, and three queries check how
 * the current unit figures in the list.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentAssignedUnits : IFilterable
{
    event EventHandler<CadAssignmentChangeEventArgs>? AssignmentsChanged;
    event EventHandler? UnitStatusChanged;
    ICadIncidentAssignedUnit? PrimaryUnit { get; }
    IReadOnlyCollection<ICadIncidentAssignedUnit> AssignedUnits { get; }
    bool IsAssignedToCurrentUnit();
    bool IsStackedToCurrentUnit();
    bool ContainsCurrentUnit();
}
