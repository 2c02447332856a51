/*
 * Title spec of type Concatenate holding a collection of title components. JSON must supply both
 * titleType and components, and the value read from JSON replaces the defaults; an instance built
 * in code starts as Concatenate with an empty, writable collection.
 */
using System.Collections.ObjectModel;
using JsonSubTypes;
using Pelravel.Responder.Core.Configuration.Services;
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
