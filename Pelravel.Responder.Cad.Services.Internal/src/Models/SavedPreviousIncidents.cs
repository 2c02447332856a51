/*
 * Holds one incident id, an etag string and that incident's previous incidents; the constructor
 * with arguments only assigns the three properties, and the empty one leaves them null.
 */
using System.Collections.Generic;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
    public class SavedPreviousIncidents
    {
        public SavedPreviousIncidents()
        {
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
}
