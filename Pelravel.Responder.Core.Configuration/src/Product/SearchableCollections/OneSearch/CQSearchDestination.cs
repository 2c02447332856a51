/*
 * Common-query search destination that names a target and its request types. The category defaults
 * to CommonQuery in code, but the JSON must still state it.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

public class CQSearchDestination : ISearchDestination
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }
    [JsonProperty("destination", Required = Required.Always)]
    public string Destination { get; set; }

    [JsonProperty("category", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public SearchDestinationCategory Category { get; set; } = SearchDestinationCategory.CommonQuery;

    /// <summary>
    /// Required and may be empty; JSON that omits it fails to deserialize.
    /// </summary>
    [JsonProperty("requestTypes", Required = Required.Always)]
    public ICollection<string> RequestTypes { get; set; } = new Collection<string>();
}
