/*
 * JSON shape of an age field type, with Type starting as Age and every property required. It also
 * holds extension helpers that group AgeFieldTypeVariant values.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public class AgeFieldTypeSpec : IAgeFieldTypeSpec
{
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Age;

    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("variant", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public AgeFieldTypeVariant Variant { get; set; }
}

public static class AgeFieldTypeVariantExtensions
{
    /// <summary>
    /// True only for P1Ibr; every other variant returns false.
    /// </summary>
    public static bool IsP1Variant(this AgeFieldTypeVariant variant)
    {
        return variant == AgeFieldTypeVariant.P1Ibr;
    }

    /// <summary>
    /// True for IncidentRange and IbrRange. Every other variant, including P1Ibr, returns false.
    /// </summary>
    public static bool IsRangeVariant(this AgeFieldTypeVariant variant)
    {
        return variant is AgeFieldTypeVariant.IncidentRange or AgeFieldTypeVariant.IbrRange;
    }
}
