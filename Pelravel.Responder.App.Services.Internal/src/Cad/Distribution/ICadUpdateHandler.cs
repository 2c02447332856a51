/*
 * Contract for applying pushed dispatch data to local state. Most kinds of data come in update and
 * remove pairs keyed by a string identifier, and several updates carry an etag next to the
 * payload. Every call is asynchronous and takes a cancellation token.
 */
using Pelravel.Responder.App.Services.Internal.Cad.Dtos;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using V2PremiseHazards = Pelravel.Responder.Core.GatewayClients.Generated.Streaming.V2PremiseHazards;

namespace Pelravel.Responder.App.Services.Internal.Cad.Distribution;

public interface ICadUpdateHandler
{
    /// <summary>
    /// Session updates take the full session status and contents, not an id.
    /// </summary>
    Task UpdateSessionAsync(SessionStatusAndContents currentSessionDto, CancellationToken cancellationToken);

    Task UpdateIncidentAsync(AnnotatedIncident incidentDto, CancellationToken cancellationToken);

    Task RemoveIncidentAsync(string incidentId, CancellationToken cancellationToken);

    Task UpdateUnitAsync(AnnotatedUnit annotatedDto, CancellationToken cancellationToken);

    Task RemoveUnitAsync(string key, CancellationToken cancellationToken);

    Task StoreUnitLocationAsync(EventResponseUnitLocation locations, CancellationToken token);

    Task RemoveUnitLocationAsync(string eventId, CancellationToken token);

    /// <summary>
    /// The incident id and comments etag are passed separately from the comment payload.
    /// </summary>
    Task UpdateCommentsAsync(string incidentEntityId, string incidentCommentsEtag, EventResponseIncidentCommentsData incidentComments, CancellationToken token);

    Task RemoveCommentsAsync(string incidentId, CancellationToken token);

    /// <summary>
    /// Previous incidents arrive as a collection, together with the incident id and an etag.
    /// </summary>
    Task UpdatePreviousIncidentsAsync(string incidentId, string etag, ICollection<PreviousIncident> previousIncidents, CancellationToken token);

    Task RemovePreviousIncidentsAsync(string incidentId, CancellationToken token);

    /// <summary>
    /// Takes an address etag, not an incident etag, alongside the premise hazards.
    /// </summary>
    Task UpdatePremiseHazardsAsync(string incidentEntityId, string addressEtag, V2PremiseHazards premiseHazards, CancellationToken cancellationToken);

    Task RemovePremiseHazardsAsync(string incidentEntityId, CancellationToken token);
}
