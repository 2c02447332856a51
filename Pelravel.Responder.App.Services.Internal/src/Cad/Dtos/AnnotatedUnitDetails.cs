/*
 * Wraps a Cad unit with an etag and receive time supplied by the caller.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Cad.Dtos
{
    public class AnnotatedUnitDetails : AnnotatedCadDto<Unit>
    {
        public AnnotatedUnitDetails()
        {
        }

        public AnnotatedUnitDetails(Unit dto, string eTag, DateTimeOffset? receivedTime)
        {
            Dto = dto;
            ETag = eTag;
            ReceivedTime = receivedTime;
        }

        /// <summary>
        /// Id is the unit's Key. Reading it with no Dto throws, and a null Key comes back as null.
        /// </summary>
        [JsonIgnore]
        public string Id => Dto!.Key!;
    }
}
