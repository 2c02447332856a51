/*
 * Holds the optional path to record metadata, written as null when unset.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class RecordBinding : IRecordBinding
    {
        [JsonProperty("recordMetaPath", Required = Required.Default, NullValueHandling = NullValueHandling.Include)]
        public string RecordMetaPath { get; set; }
    }
}
