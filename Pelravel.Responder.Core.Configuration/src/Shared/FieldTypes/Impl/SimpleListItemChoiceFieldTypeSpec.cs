/*
 * Describes the JSON shape of a list item choice field type, carrying just the name, copy flag and
 * type tag, all required.
 */
namespace Pelravel.Responder.Core.Configuration.Models.Shared.FieldTypes.Impl;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

public class SimpleListItemChoiceFieldTypeSpec : ISimpleListItemChoiceFieldTypeSpec {
    [JsonProperty("name", Required = Required.Always)]
    public string Name { get; set; }

    [JsonProperty("copyable", Required = Required.Always)]
    public bool Copyable { get; set; }

    [JsonProperty("type", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public FieldTypeType Type { get; set; } = FieldTypeType.ListItemChoice;
}
