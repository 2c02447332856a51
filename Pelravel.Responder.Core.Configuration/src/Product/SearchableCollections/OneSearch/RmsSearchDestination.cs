/*
 * Search destination that targets a master entity; category, master entity and name must all be
 * present in JSON.
 */
using Pelravel.Responder.Core.Configuration.Models.Shared;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchableCollections.OneSearch;

public class RMSSearchDestination : ISearchDestination
{
    /// <summary>
    /// The category is read and written as the enum member name.
    /// </summary>
    [JsonProperty("category", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public SearchDestinationCategory Category { get; set; }

    [JsonProperty("masterEntity", Required = Required.Always)]
    public MasterEntity MasterEntity { get; set; }

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }
}
