/*
 * Specialises the entity collection for incidents keyed by string. It loads extra per-incident
 * data (premise hazards, comments and previous incidents) into the incident for the given id,
 * creating that incident if absent.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.App.Services.Internal.Cad.Models.Incident;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.Services.Internal.Cad.Models.Collection
{
	public class CadIncidentCollection : CadEntityCollection<CadIncident, string, AnnotatedIncident>
	{
		public CadIncidentCollection(Func<string, CadIncident> createEntityAction, Func<AnnotatedIncident, string> dtoKeyExtractor) : base(createEntityAction, dtoKeyExtractor)
		{
		}

		public void UpdatePremiseHazards(SavedPremiseHazards savedPremiseHazards)
		{
			// These loads do not go through UpdateCollections, so they neither publish nor discard
			// the incident.
			GetOrCreate(savedPremiseHazards.IncidentId).LoadPremiseHazardsFromDto(savedPremiseHazards);
		}

		public SavedIncidentComments UpdateComments(string incidentId, string etag, ICollection<Pelravel.Responder.Core.GatewayClients.Generated.Streaming.IncidentComment> comments)
		{
			CadIncident incident = GetOrCreate(incidentId);
			incident.LoadCommentsFromDto(etag, comments);
			// Reads the comments back as the incident now holds them after loading, rather than
			// echoing the input list, and pairs them with the same id and etag.
			List<Pelravel.Responder.Core.GatewayClients.Generated.Streaming.IncidentComment> savedComments = incident.CommentsInternal.ValuesInternal.Select(x => x.Dto).ToList();
			return new SavedIncidentComments(incidentId, etag, savedComments);
		}

        public void UpdatePreviousIncidents(SavedPreviousIncidents savedPreviousIncidents)
        {
			GetOrCreate(savedPreviousIncidents.IncidentId).LoadPreviousIncidentsFromDto(savedPreviousIncidents);
		}
    }
}
