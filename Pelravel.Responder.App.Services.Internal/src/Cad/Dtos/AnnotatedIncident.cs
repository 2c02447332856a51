/*
 * Wraps incident event data with its entity id, etag, event time and recent flag. The event
 * constructor forwards to the field-by-field one and takes ReceivedTime from the event's own Time
 * field rather than from a local clock.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Cad.Dtos
{
    public class AnnotatedIncident : AnnotatedCadDto<EventResponseIncidentData>
    {
        public AnnotatedIncident()
        {
        }

        public AnnotatedIncident(EventResponseIncident dto)
            : this(
                dto.Data,
                dto.EntityId,
                dto.Etag,
                dto.Time,
                dto.IsMyRecent)
        {
        }

        public AnnotatedIncident(
            EventResponseIncidentData? dto,
            string entityId,
            string? etag,
            DateTimeOffset? receivedTime,
            bool? isMyRecent)
        {
            Dto = dto;
            EntityId = entityId;
            ETag = etag;
            ReceivedTime = receivedTime;
            IsMyRecent = isMyRecent;
        }

        /// <summary>
        /// The parameterless constructor leaves this null, despite the non-nullable type, until a
        /// caller assigns it.
        /// </summary>
        public string EntityId { get; set; } = null!;
        public bool? IsMyRecent { get; set; }
    }
}
