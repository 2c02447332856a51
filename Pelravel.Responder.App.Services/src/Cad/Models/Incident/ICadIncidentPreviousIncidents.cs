/*
 * Keyed collection of an incident's previous incidents, versioned by an etag.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentPreviousIncidents : ISubModelCollection<ICadIncident, string, ICadIncidentPreviousIncident>
{
    string Etag { get; }
}
