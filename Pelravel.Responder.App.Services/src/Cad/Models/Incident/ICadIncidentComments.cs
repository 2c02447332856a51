/*
 * Keyed collection of an incident's comments, with an optional etag, an availability flag and a
 * StateChanged event.
 */
using Pelravel.Responder.App.Services.Shared.Models.SubModelCollection;

namespace Pelravel.Responder.App.Services.Cad.Models.Incident;

public interface ICadIncidentComments : ISubModelCollection<ICadIncident, string, ICadIncidentComment>
{
    event EventHandler StateChanged;
    
    string? Etag { get; }
    bool IsAvailable { get; }
}
