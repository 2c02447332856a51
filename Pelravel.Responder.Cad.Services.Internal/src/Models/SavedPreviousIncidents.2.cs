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
