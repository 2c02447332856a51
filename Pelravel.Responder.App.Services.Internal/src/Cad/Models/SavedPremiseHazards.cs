/*
 * Holds the premise hazards saved for one incident together with their etag. Settable properties
 * and a parameterless constructor let a serializer rebuild it.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models;

public class SavedPremiseHazards
{
    public SavedPremiseHazards()
    {
        // Default constructor for deserialization
    }

    public SavedPremiseHazards(string incidentId, string eTag, V2PremiseHazards premiseHazards)
    {
        IncidentId = incidentId;
        Etag = eTag;
        PremiseHazards = premiseHazards;
    }

    public string IncidentId { get; set; }

    public string Etag { get; set; }

    public V2PremiseHazards PremiseHazards { get; set; }
}
