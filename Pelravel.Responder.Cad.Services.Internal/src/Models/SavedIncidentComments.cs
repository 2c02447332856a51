/*
 * Holds one incident's comment collection together with its identifier and ETag. The parameterless
 * constructor leaves all three properties null until they are assigned.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models
{
	public class SavedIncidentComments
	{
		public SavedIncidentComments()
		{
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
}
