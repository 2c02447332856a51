/*
 * Incident version of the entity collection, keyed by incident id string. It adds loaders for
 * premise hazards, comments and previous incidents, each of which finds or creates the incident by
 * id. These loaders call GetOrCreate directly and do not pass through the base class's reference
 * and population reconciliation.
 */
using System;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection
{
    public class CadIncidentCollection : CadEntityCollection<CadIncident, string, AnnotatedIncident>
    {
        public CadIncidentCollection(
            Func<string, CadIncident> createEntityAction,
            Func<AnnotatedIncident, string> detailsKeyExtractor) : base(createEntityAction, detailsKeyExtractor)
        {
        }

        public void UpdatePremiseHazards(SavedPremiseHazards obj)
        {
            GetOrCreate(obj.IncidentId).LoadPremiseHazardsFromDto(obj);
        }

        public SavedIncidentComments UpdateComments(
            string incidentId, string etag, System.Collections.Generic.ICollection<Core.GatewayClients.Generated.Streaming.IncidentComment> comments)
        {
            var entity = GetOrCreate(incidentId);
            entity.LoadCommentsFromDto(etag, comments);

            // Returns a snapshot of the incident's comment DTOs as they stand after loading,
            // paired with the id and etag that were passed in.
            return new SavedIncidentComments(
                incidentId, etag, entity.CommentsInternal.ValuesInternal.Select(x => x.Dto).ToList());
        }

        public void UpdatePreviousIncidents(SavedPreviousIncidents savedPreviousIncidents)
        {
            GetOrCreate(savedPreviousIncidents.IncidentId).LoadPreviousIncidentsFromDto(savedPreviousIncidents);
        }
    }
}
