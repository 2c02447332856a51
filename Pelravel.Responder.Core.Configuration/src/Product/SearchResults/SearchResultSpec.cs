/*
 * Base search-result spec whose JsonSubtypes converter reads the "kind" key to choose the class to
 * create: "standard" maps to StandardSearchResultSpec and "image" to ImageSearchResultSpec.
 */
using JsonSubTypes;
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults
{
    [JsonConverter(typeof(JsonSubtypes), "kind")]
    [JsonSubtypes.KnownSubType(typeof(StandardSearchResultSpec), "standard")]
    [JsonSubtypes.KnownSubType(typeof(ImageSearchResultSpec), "image")]
    public class SearchResultSpec
    {
        /// <summary>
        /// Read and written as the enum member's name; this is the same key the converter above
        /// inspects to choose the subclass.
        /// </summary>
        [JsonProperty("kind", Required = Required.Always)]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.StringEnumConverter))]
        public SearchResultKind Kind { get; set; }

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("label", Required = Required.Always)]
        public string Label { get; set; }
    }
}
