/*
 * Holds the earlier incidents saved for one incident and the etag they were stored with. Settable
 * properties and an empty constructor let a serializer rebuild it.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public class SavedPreviousIncidents
{
    public SavedPreviousIncidents()
    {
        // Default constructor for deserialization
    }

    public SavedPreviousIncidents(string incidentId, string etag, ICollection<PreviousIncident> previousIncidents)
    {
        IncidentId = incidentId;
        Etag = etag;
        PreviousIncidents = previousIncidents;
    }

    public string IncidentId { get; set; }

    public string Etag { get; set; }

    public ICollection<PreviousIncident> PreviousIncidents { get; set; }
}
