/*
 * Display component that names a field in the required "field" value; ComponentType has no
 * default, so it keeps the enum's zero value until JSON sets it.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Product.SearchResults.Summary.Concat
{
    public class FieldValueConcatenateDisplayComponent : IConcatenateDisplayComponent
    {
        [JsonProperty("componentType", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public ConcatenateDisplayComponentComponentType ComponentType { get; set; }

        [JsonProperty("field", Required = Required.Always)]
        public string Field { get; set; } = null!;

    }
}
