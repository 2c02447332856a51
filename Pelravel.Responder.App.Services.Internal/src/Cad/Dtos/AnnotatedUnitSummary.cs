/*
 * Wraps a unit summary with its etag and receive time.
 */
using System;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Cad.Dtos
{
    public class AnnotatedUnitSummary : AnnotatedCadDto<UnitSummary>
    {
        public AnnotatedUnitSummary()
        {
        }

        public AnnotatedUnitSummary(
            UnitSummary dto,
            string eTag,
            DateTimeOffset? receivedTime)
        {
            Dto = dto;
            ETag = eTag;
            ReceivedTime = receivedTime;
        }

        /// <summary>
        /// The etagged summary supplies its own tag through _etag and is stored as the Dto itself.
        /// </summary>
        public AnnotatedUnitSummary(
            ETaggedUnitSummary dto,
            DateTimeOffset? receivedTime)
        {
            Dto = dto;
            ETag = dto._etag;
            ReceivedTime = receivedTime;
        }

        /// <summary>
        /// Id is the key on the summary's unit handle. Reading it throws if Dto or UnitHandle is
        /// null.
        /// </summary>
        [JsonIgnore]
        public string Id => Dto!.UnitHandle!.Key!;
    }
}
