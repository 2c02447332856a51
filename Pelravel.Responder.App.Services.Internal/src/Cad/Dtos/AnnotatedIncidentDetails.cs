/*
 * Wraps a single-dispatch incident with its etag and receive time.
 */
using System;
using Pelravel.Responder.App.Services.Internal.Cad.Extensions;
using Pelravel.Responder.Core.DataModel.Services.Cad;
using Pelravel.Responder.Core.GatewayClients.Generated.Cad;
using Newtonsoft.Json;

namespace Pelravel.Responder.App.Services.Internal.Cad.Dtos
{
    public class AnnotatedIncidentDetails : AnnotatedCadDto<SingleDispatchIncident>
    {
        public AnnotatedIncidentDetails()
        {
        }

        public AnnotatedIncidentDetails(SingleDispatchIncident dto, string eTag, DateTimeOffset? receivedTime)
        {
            Dto = dto;
            ETag = eTag;
            ReceivedTime = receivedTime;
        }

        /// <summary>
        /// Key is recomputed on every read and is kept out of Newtonsoft serialization.
        /// GetIncidentKey accepts null, so with no Dto this yields a key whose two parts are null
        /// rather than throwing.
        /// </summary>
        [JsonIgnore]
        public CadIncidentKey Key => Dto!.GetIncidentKey();
    }
}
