/*
 * Holds the comments saved for one incident together with the etag they were stored with. Settable
 * properties and a parameterless constructor let a serializer rebuild it.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public class SavedIncidentComments
{
    public SavedIncidentComments()
    {
        // Default constructor for deserialization
    }

    public SavedIncidentComments(string incidentId, string etag, ICollection<IncidentComment> comments)
    {
        IncidentId = incidentId;
        Etag = etag;
        Comments = comments;
    }

    public string IncidentId { get; set; }

    public string Etag { get; set; }

    public ICollection<IncidentComment> Comments { get; set; }
}
