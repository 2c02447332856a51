/*
 * Adds incident-only loaders to the generic collection. Hazards, comments and earlier incidents
 * are applied to the incident for a given id, which is created if it is absent. None of these
 * calls UpdateCollections, so they change content without moving the incident into or out of the
 * observable cache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Models.Incident;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Models.Collection;

public class CadIncidentCollection(Func<string, CadIncident> createEntityAction,
    Func<AnnotatedIncident, string> dtoKeyExtractor)
    : CadEntityCollection<CadIncident, string, AnnotatedIncident>(createEntityAction, dtoKeyExtractor)
{
    public void UpdatePremiseHazards(SavedPremiseHazards obj)
    {
        var incident = GetOrCreate(obj.IncidentId);
        incident.LoadPremiseHazardsFromDto(obj);
    }

    /// <summary>
    /// Returns the comments the incident holds after loading, with the etag, so the caller stores
    /// the incident's full set rather than only the incoming ones.
    /// </summary>
    public SavedIncidentComments UpdateComments(string incidentId, string etag, ICollection<IncidentComment> comments)
    {
        var incident = GetOrCreate(incidentId);
        incident.LoadCommentsFromDto(etag, comments);
        var newComments = incident.CommentsInternal.ValuesInternal.Select(x => x.Dto).ToList();
        return new SavedIncidentComments(incidentId, etag, newComments);
    }

    public void UpdatePreviousIncidents(SavedPreviousIncidents savedPreviousIncidents)
    {
        var incident = GetOrCreate(savedPreviousIncidents.IncidentId);
        incident.LoadPreviousIncidentsFromDto(savedPreviousIncidents);
    }
}
