/*
 * Version markers for a resource, nested under the version key of ChangeDetails. Each of the four
 * values is optional: it is left out of output when null and may be absent on input, but an
 * explicit JSON null makes deserialization fail.
 */
using Newtonsoft.Json;
using System;

namespace Pelravel.Responder.Core.Distribution.Change
{
    public class ResourceVersion
    {
        #region Public Properties
        [JsonProperty("timestamp", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? Timestamp { get; set; }

        [JsonProperty("etag", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public string? Etag { get; set; }

        [JsonProperty("sequenceNumber", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public long? SequenceNumber { get; set; }
        
        [JsonProperty("enqueuedTimeUTC", Required = Required.DisallowNull, NullValueHandling = NullValueHandling.Ignore)]
        public DateTimeOffset? EnqueuedTimeUTC { get; set; }
        #endregion
    }
}
