/*
 * Wraps a pushed unit event and takes ETag from the event itself.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using System.Text.Json.Serialization;

namespace Pelravel.Responder.App.Services.Internal.Cad.Dtos
{
    public class AnnotatedUnit : AnnotatedCadDto<EventResponseUnit>
    {
        public AnnotatedUnit()
        {
        }

        /// <summary>
        /// ReceivedTime defaults to the event's own Time field.
        /// </summary>
        public AnnotatedUnit(EventResponseUnit dto)
            : this(dto, dto.Time)
        {
        }

        public AnnotatedUnit(EventResponseUnit dto, DateTimeOffset? receivedTime)
        {
            Dto = dto;
            ETag = dto.Etag;
            ReceivedTime = receivedTime;
        }

        /// <summary>
        /// This is the System.Text.Json ignore attribute. Id reads EntityId and throws if Dto is
        /// null.
        /// </summary>
        [JsonIgnore]
        public string Id => Dto!.EntityId;
    }
}
