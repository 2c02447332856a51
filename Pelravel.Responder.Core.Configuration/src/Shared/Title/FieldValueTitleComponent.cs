/*
 * Title component that names a field by path. JSON must supply both path and titleType, and the
 * FieldValue default only holds for instances built in code.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public class FieldValueTitleComponent : ITitleComponent
{
    [JsonProperty("path", Required = Required.Always)]
    public string Path { get; set; }

    [JsonProperty("titleType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TitleComponentTitleType TitleType { get; set; } = TitleComponentTitleType.FieldValue;
}
