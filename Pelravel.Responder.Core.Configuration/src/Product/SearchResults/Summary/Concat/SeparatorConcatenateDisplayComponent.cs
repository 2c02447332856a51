/*
 * Display component holding literal separator text and an integer priority, both required in JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat
{
    public class SeparatorConcatenateDisplayComponent : IConcatenateDisplayComponent
    {
        [JsonProperty("value", Required = Required.Always)]
        public string Value { get; set; } = null!;

        [JsonProperty("priority", Required = Required.Always)]
        public int Priority { get; set; }

        /// <summary>
        /// Defaults to Separator, so an instance built in code is already tagged before any JSON is
        /// read.
        /// </summary>
        [JsonProperty("componentType", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConcatenateDisplayComponentComponentType ComponentType { get; set; } =
            ConcatenateDisplayComponentComponentType.Separator;
    }
}
