/*
 * Wraps one JSON path that must be present and non-null on read.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Binding
{
    public class JsonBinding
    {
        [JsonProperty("jsonPath", Required = Required.Always)]
        public string JsonPath { get; set; }
    }
}
