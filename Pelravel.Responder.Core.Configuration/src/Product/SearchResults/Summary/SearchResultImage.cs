/*
 * Optional default image for a search result; a null value is left out of JSON and may be absent
 * when reading.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary
{
    public class SearchResultImage
    {
        [JsonProperty("defaultImage", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string? DefaultImage { get; set; }
    }
}
