/*
 * An incident assigned to a unit: incident id, optional alias, the incident model and its dispatch
 * order.
 */
using Pelravel.Responder.Cad.Services.Models.Incident;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.Cad.Services.Models.Unit;

public interface ICadUnitAssignedIncident : IFilterable
{
    string IncidentId { get; }

    string? Alias { get; }

    ICadIncident Incident { get; }

    int DispatchOrder { get; }
}
