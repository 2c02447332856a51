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
