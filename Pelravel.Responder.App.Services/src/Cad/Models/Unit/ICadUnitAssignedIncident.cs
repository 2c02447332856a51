/*
 * A unit's link to one incident: incident id, alias, the incident object and its dispatch order.
 */
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.Infrastructure.Util.Filtering;

namespace Pelravel.Responder.App.Services.Cad.Models.Unit;

public interface ICadUnitAssignedIncident : IFilterable
{
    string IncidentId { get; }
    string Alias { get; }
    ICadIncident Incident { get; }
    int DispatchOrder { get; }
}
