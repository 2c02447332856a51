/*
 * Title spec made of one text value with optional translations. JSON must contain titleType and a
 * non-null value even though the property is nullable. valueTranslations is left out of JSON when
 * null.
 */
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public class TextTitleSpec : ITitleSpec
{
    [JsonProperty("titleType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TitleTitleType TitleType { get; set; }

    [JsonProperty("value", Required = Required.Always)]
    public string? Value { get; set; }

    [JsonProperty("valueTranslations", Required = Required.Default, NullValueHandling = NullValueHandling.Ignore)]
    public ICollection<Translation>? ValueTranslations { get; set; }
}
