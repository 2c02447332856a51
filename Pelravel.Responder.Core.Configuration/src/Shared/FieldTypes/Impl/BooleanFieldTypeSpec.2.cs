/*
 * JSON shape of a yes/no field type. Labels for the true and false states are required, each with
 * optional per-locale translations, and Type starts as Boolean.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl
{
    public class BooleanFieldTypeSpec : IBooleanFieldTypeSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public FieldTypeType Type { get; set; } = FieldTypeType.Boolean;

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("copyable", Required = Required.Always)]
        public bool Copyable { get; set; }

        [JsonProperty("trueLabel", Required = Required.Always)]
        public string TrueLabel { get; set; }
        
        /// <summary>
        /// May be absent; null is not written, so readers must handle null rather than an empty
        /// collection.
        /// </summary>
        [JsonProperty("trueLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<Translation> TrueLabelTranslations { get; set; }

        [JsonProperty("falseLabel", Required = Required.Always)]
        public string FalseLabel { get; set; }
        
        [JsonProperty("falseLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public ICollection<Translation> FalseLabelTranslations { get; set; }

        /// <summary>
        /// Nullable so that "no default" stays distinct from false. A null is left out of the JSON,
        /// and a missing key leaves it null.
        /// </summary>
        [JsonProperty("default", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public bool? Default { get; set; }
    }
}
