/*
 * Age field type whose variant is an AgeFieldTypeVariant, grouped by the extension methods in
 * AgeFieldTypeVariant.cs. Every property is required in JSON, and enums are read and written by
 * name.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public class AgeFieldTypeSpec : IAgeFieldTypeSpec
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("variant", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public AgeFieldTypeVariant Variant { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Age;
}
