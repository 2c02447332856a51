/*
 * Tracks the units assigned to an incident. AssignmentsChanged carries assignment details,
 * UnitStatusChanged carries none, and PrimaryUnit may be null.
 */
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentAssignedUnits : IFilterable
{
    event EventHandler<CadAssignmentChangeEventArgs>? AssignmentsChanged;
    event EventHandler? UnitStatusChanged;

    ICadIncidentAssignedUnit? PrimaryUnit { get; }
    IReadOnlyCollection<ICadIncidentAssignedUnit> AssignedUnits { get; }
    bool HasAssignedUnits { get; }
}
