/*
 * A unit's incidents, split into one current assignment and the stacked ones plus an all-incidents
 * list; AssignmentsUpdated signals changes, and HasAssignments tests whether there are any.
 */
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitAssignedIncidents : IFilterable
{
    event EventHandler AssignmentsUpdated;
    
    ICadUnitAssignedIncident AssignedIncident { get; }
    IReadOnlyCollection<ICadUnitAssignedIncident> StackedIncidents { get; }
    IReadOnlyCollection<ICadUnitAssignedIncident> AllIncidents { get; }
    bool HasAssignments { get; }
}
