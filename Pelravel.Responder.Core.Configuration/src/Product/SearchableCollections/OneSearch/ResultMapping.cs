/*
 * Maps a search result name to an optional category and model; only the result is required.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

public class ResultMapping
{
    /// <summary>
    /// Optional in JSON, and null values are skipped when reading or writing.
    /// </summary>
    [JsonProperty("category", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)] public SearchCategory Category { get; set; }

    [JsonProperty("model", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)] public string Model { get; set; }

    [JsonProperty("result", Required = Required.Always)] public string Result { get; set; }
}
