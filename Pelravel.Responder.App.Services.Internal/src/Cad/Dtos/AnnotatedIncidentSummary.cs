/*
 * Wraps an incident summary with its etag and receive time.
 */
using System;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Cad.Dtos
{
    public class AnnotatedIncidentSummary : AnnotatedCadDto<IncidentSummary>
    {
        public AnnotatedIncidentSummary()
        {
        }

        public AnnotatedIncidentSummary(IncidentSummary dto, string eTag, DateTimeOffset? receivedTime)
        {
            Dto = dto;
            ETag = eTag;
            ReceivedTime = receivedTime;
        }

        /// <summary>
        /// The etagged summary is stored as the Dto itself, and its _etag becomes ETag, so the tag
        /// does not have to be passed separately.
        /// </summary>
        public AnnotatedIncidentSummary(ETaggedIncidentSummary dto, DateTimeOffset? receivedTime)
        {
            Dto = dto;
            ETag = dto._etag;
            ReceivedTime = receivedTime;
        }

        /// <summary>
        /// Key is recomputed on each read and not serialized by Newtonsoft. A missing Dto or handle
        /// gives a key with null parts rather than an exception.
        /// </summary>
        [JsonIgnore]
        public CadIncidentKey Key => Dto!.GetIncidentKey();
    }
}
