/*
 * JSON shape of a date field type. It has a required proximity written by enum name and optional
 * bounds, and Type starts as Date.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl
{
    public class DateFieldTypeSpec : IDateFieldTypeSpec
    {
        [JsonProperty("type", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public FieldTypeType Type { get; set; } = FieldTypeType.Date;

        [JsonProperty("name", Required = Required.Always)]
        public string Name { get; set; }

        [JsonProperty("copyable", Required = Required.Always)]
        public bool Copyable { get; set; }

        [JsonProperty("proximity", Required = Required.Always)]
        [JsonConverter(typeof(StringEnumConverter))]
        public DateFieldTypeProximity Proximity { get; set; }

        /// <summary>
        /// Bounds are kept as raw strings with no parsing here. A null bound is left out of the
        /// JSON, so either limit may be absent.
        /// </summary>
        [JsonProperty("minValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MinValue { get; set; }

        [JsonProperty("maxValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
        public string MaxValue { get; set; }
    }
}
