using System.Collections.ObjectModel;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace Pelravel.Responder.Core.Configuration.Models.Shared.Title;

public class ConcatenateTitleSpec : ITitleSpec
{
    [JsonProperty("titleType", Required = Required.Always)]
    [JsonConverter(typeof(StringEnumConverter))]
    public TitleTitleType TitleType { get; set; } = TitleTitleType.Concatenate;

    [JsonProperty("components", Required = Required.Always)]
    public ICollection<ITitleComponent> Components { get; set; } = new Collection<ITitleComponent>();
}
