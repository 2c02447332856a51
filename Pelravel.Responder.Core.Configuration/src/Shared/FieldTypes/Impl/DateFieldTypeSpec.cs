/*
 * Date field type with a required name, copyable flag and proximity, plus optional minimum and
 * maximum values kept as raw strings. Type defaults to Date for instances built in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public class DateFieldTypeSpec : IDateFieldTypeSpec
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("proximity", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public DateFieldTypeProximity Proximity { get; set; }

    /// <summary>
    /// Minimum and maximum stay as text and are left out of JSON when null; this class neither
    /// parses nor checks them.
    /// </summary>
    [JsonProperty("minValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string MinValue { get; set; }

    [JsonProperty("maxValue", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public string MaxValue { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Date;
}
