/*
 * Groups the per-entity Search settings. Person and vehicle must be present and non-null when
 * read. Organization and property are optional, stay null when absent, and are left out when
 * written as null.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.Search
{
    public class Searches
    {
        [JsonProperty("organization", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Search Organization { get; set; }

        [JsonProperty("person", Required = Required.Always)]
        public Search Person { get; set; }

        [JsonProperty("property", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public Search Property { get; set; }

        [JsonProperty("vehicle", Required = Required.Always)]
        public Search Vehicle { get; set; }
    }
}
