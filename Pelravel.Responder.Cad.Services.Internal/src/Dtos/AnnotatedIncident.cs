/*
 * Specialises the annotated wrapper for streaming incident event data and adds a string Key. It
 * can be built empty or from an incident event's fields.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

namespace Pelravel.Responder.Cad.Services.Internal.Dtos;

public class AnnotatedIncident : AnnotatedCadDto<EventResponseIncidentData>
{
    public AnnotatedIncident()
    {
    }

    /// <summary>
    /// Copies Data, EntityId, Etag and Time from the event; the ! operators only silence nullable
    /// warnings, so null values pass through unchanged.
    /// </summary>
    public AnnotatedIncident(EventResponseIncident dto) : this(
        dto.Data!, dto.EntityId!, dto.Etag!, dto.Time)
    {
    }

    public AnnotatedIncident(EventResponseIncidentData dto, string key, string etag, DateTimeOffset? receivedTime)
    {
        Dto = dto;
        Key = key;
        ETag = etag;
        ReceivedTime = receivedTime;
    }

    public string Key { get; set; } = null!;
}
