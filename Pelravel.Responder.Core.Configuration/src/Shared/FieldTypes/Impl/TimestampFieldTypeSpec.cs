/*
 * Describes the JSON shape of a timestamp field type, with a required name, copy flag, type tag
 * and timestamp-specific proximity, plus optional minimum and maximum values held as strings.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class TimestampFieldTypeSpec : ITimestampFieldTypeSpec {
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Timestamp;

    [JsonProperty("proximity", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TimestampFieldTypeProximity Proximity { get; set; }

    /// <summary>
    /// Null when absent and omitted on write; nothing here parses the value or compares it with
    /// MaxValue.
    /// </summary>
    [JsonProperty("minValue", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string MinValue { get; set; }

    [JsonProperty("maxValue", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string MaxValue { get; set; }
}
