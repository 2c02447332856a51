/*
 * Describes the JSON shape of a free text field type: required name, copy flag, type tag,
 * category, variant and case, plus an optional pattern with error text and translations, optional
 * length bounds and an optional default.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class TextFieldTypeSpec : ITextFieldTypeSpec {
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Text;

    [JsonProperty("category", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeCategory Category { get; set; }

    [JsonProperty("variant", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeVariant Variant { get; set; }

    /// <summary>
    /// Stored as text only; any matching against input happens elsewhere.
    /// </summary>
    [JsonProperty("pattern", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Pattern { get; set; }

    [JsonProperty("patternError", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string PatternError { get; set; }

    [JsonProperty("patternErrorTranslations", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<Translation> PatternErrorTranslations { get; set; }

    /// <summary>
    /// Both bounds are nullable, so a missing key yields null rather than zero; no check here keeps
    /// MinLength at or below MaxLength.
    /// </summary>
    [JsonProperty("minLength", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public int? MinLength { get; set; }

    [JsonProperty("maxLength", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public int? MaxLength { get; set; }

    /// <summary>
    /// Required on read, and written as the enum member's name by StringEnumConverter.
    /// </summary>
    [JsonProperty("case", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TextFieldTypeCase Case { get; set; }

    [JsonProperty("default", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string Default { get; set; }
}
