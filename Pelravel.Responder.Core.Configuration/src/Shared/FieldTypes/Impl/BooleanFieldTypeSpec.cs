/*
 * Boolean field type with labels for the true and false states, optional translations of each and
 * an optional default. Name, copyable, both labels and type are required in JSON, and type
 * defaults to Boolean for instances built in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

public class BooleanFieldTypeSpec : IBooleanFieldTypeSpec
{
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("trueLabel", Required = Required.Always)]
    public string TrueLabel { get; set; }

    /// <summary>
    /// When omitted, these translations stay null rather than empty.
    /// </summary>
    [JsonProperty("trueLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation>? TrueLabelTranslations { get; set; }

    [JsonProperty("falseLabel", Required = Required.Always)]
    public string FalseLabel { get; set; }

    [JsonProperty("falseLabelTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation>? FalseLabelTranslations { get; set; }

    /// <summary>
    /// Null means no default is configured, which is distinct from false; the value is left out of
    /// JSON when null.
    /// </summary>
    [JsonProperty("default", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public bool? Default { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Boolean;
}
