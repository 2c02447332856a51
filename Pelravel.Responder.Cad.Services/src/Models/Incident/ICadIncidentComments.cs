/*
 * String-keyed collection of an incident's comments, with an optional ETag.
 */
using Pelravel.Responder.Cad.Services.Models.SubModelCollection;

namespace Pelravel.Responder.Cad.Services.Models.Incident;

public interface ICadIncidentComments : ISubModelCollection<ICadIncident, string, ICadIncidentComment>
{
    string? Etag { get; }
}
