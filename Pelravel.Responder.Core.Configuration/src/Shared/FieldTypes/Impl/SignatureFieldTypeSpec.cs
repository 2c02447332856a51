/*
 * Describes the JSON shape of a signature field type: a required name, copy flag and type tag,
 * plus an optional prompt label with per-locale translations.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class SignatureFieldTypeSpec : ISignatureFieldTypeSpec {
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    /// <summary>
    /// The initializer only applies to instances built in code; on read the JSON "type" is required
    /// and replaces it, and StringEnumConverter reads and writes the enum member's name.
    /// </summary>
    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.Signature;

    [JsonProperty("promptLabel", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public string PromptLabel { get; set; }

    [JsonProperty("promptLabelTranslations", NullValueHandling = NullValueHandling.Ignore, Required = Required.Default)]
    public ICollection<Translation> PromptLabelTranslations { get; set; }
}
