/*
 * Describes one photo attachment as a mutable struct whose properties serialize with
 * Newtonsoft.Json under the camelCase names given.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.DataModel.Services.Form.Value
{
    public struct PhotoValue
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("attachmentId")]
        public string AttachmentId { get; set; }

        [JsonProperty("evidenceId")]
        public string EvidenceId { get; set; }

        [JsonProperty("contentType")]
        public string ContentType { get; set; }

        [JsonProperty("category")]
        public string Category { get; set; }
    }
}
