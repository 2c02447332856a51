/*
 * One map layer's visibility; Label is never written to or read from JSON.
 */
using Newtonsoft.Json;

namespace Pelravel.Responder.Core.Preferences.Models.Mapping;

public class LayerSetting
{
    public string Id { get; init; }

    public bool IsVisible { get; init; }

    [JsonIgnore]
    public string Label { get; init; }
}
