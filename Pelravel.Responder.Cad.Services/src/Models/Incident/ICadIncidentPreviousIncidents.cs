/*
 * String-keyed collection of an incident's previous incidents, with an optional ETag.
 */
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentPreviousIncidents : ISubModelCollection<ICadIncident, string, ICadIncidentPreviousIncident>
{
    string? Etag { get; }
}
