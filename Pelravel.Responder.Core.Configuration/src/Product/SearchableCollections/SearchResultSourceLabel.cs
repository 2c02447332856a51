/*
 * Associates a label with a search category and a source; all three members must be present and
 * non-null in JSON.
 */
using Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections;

public class SearchResultSourceLabel
{
    [JsonProperty("category", Required = Required.Always)]
    public SearchCategory Category { get; set; }

    /// <summary>
    /// Required; deserialization fails if it is absent or null.
    /// </summary>
    [JsonProperty("label", Required = Required.Always)]
    public string Label { get; set; }

    [JsonProperty("source", Required = Required.Always)]
    public string Source { get; set; }
}
