/*
 * Contract for applying server data to local CAD state. It covers the current session, incidents,
 * units, unit locations, incident comments, previous incidents and premise hazards. Each kind has
 * an update method paired with a remove method keyed by a string id. Comments, previous incidents
 * and premise hazards take an etag alongside a nullable payload. Every method is asynchronous and
 * cancellable.
 */
using System.Collections.Generic;
using Pelravel.Responder.Cad.Services.Internal.Dtos;
using Pelravel.Responder.Cad.Services.Internal.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Distribution;

public interface ICadUpdateHandler
{
    /// <summary>
    /// The session argument is nullable, so implementations must handle a null session payload.
    /// </summary>
    Task UpdateSessionAsync(SessionStatusAndContents? currentSessionDto, CancellationToken cancellationToken);
    Task UpdateIncidentAsync(AnnotatedIncident incidentDto, CancellationToken cancellationToken);
    Task RemoveIncidentAsync(string incidentId, CancellationToken cancellationToken);
    Task UpdateUnitAsync(AnnotatedUnit annotatedDto, CancellationToken cancellationToken);
    Task RemoveUnitAsync(string key, CancellationToken cancellationToken);

    Task StoreUnitLocationAsync(EventResponseUnitLocation locations, CancellationToken token);
    Task RemoveUnitLocationAsync(string eventId, CancellationToken token);

    /// <summary>
    /// The etag and the payload are separate arguments and both may be null, so implementations
    /// must handle either one being absent.
    /// </summary>
    Task UpdateCommentsAsync(string incidentEntityId, string? incidentCommentsEtag, EventResponseIncidentCommentsData? incidentComments, CancellationToken token);
    Task RemoveCommentsAsync(string incidentId, CancellationToken token);

    Task UpdatePreviousIncidentsAsync(string incidentId, string? etag, ICollection<PreviousIncident>? previousIncidents, CancellationToken token);
    Task RemovePreviousIncidentsAsync(string incidentId, CancellationToken token);

    Task UpdatePremiseHazardsAsync(string incidentEntityId, string? addressEtag, Pelravel.Responder.Core.GatewayClients.Generated.Streaming.V2PremiseHazards? premiseHazards, CancellationToken cancellationToken);
    Task RemovePremiseHazardsAsync(string incidentEntityId, CancellationToken token);
}
