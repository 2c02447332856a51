/*
 * Holds one incident's premise hazards together with the incident identifier and ETag. The
 * parameterless constructor leaves all three properties null until they are assigned.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
    public class SavedPremiseHazards
    {
        public SavedPremiseHazards() 
        {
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
}
