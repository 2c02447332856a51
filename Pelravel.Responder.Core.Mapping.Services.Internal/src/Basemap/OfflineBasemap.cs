/*
 * Wraps an ArcGIS SDK basemap as the default choice, always marked supported and given the fixed
 * name Default.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Basemap;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;

public class OfflineBasemap : Basemap, IOfflineBasemap
{
    public OfflineBasemap(Esri.ArcGISRuntime.Mapping.Basemap basemap)
    {
        Basemap = basemap;
        DisplayName = "Default";
        IsSupported = true;
    }

    public Esri.ArcGISRuntime.Mapping.Basemap Basemap { get; }
}
