/*
 * Holds the chosen basemap and per-layer settings; the layer dictionary starts empty rather than
 * null.
 */
using System.Collections.Generic;

namespace Pelravel.Responder.Core.Preferences.Models.Mapping;

public class MapPreferences
{
    public string BasemapName { get; set; }

    public IDictionary<string, LayerSetting> LayersSettings { get; set; } = new Dictionary<string, LayerSetting>();
}
