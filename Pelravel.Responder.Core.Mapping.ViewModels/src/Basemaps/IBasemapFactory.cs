/*
 * Turns a basemap description into an ArcGIS Runtime Basemap object for the map.
 */
using Esri.ArcGISRuntime.Mapping;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps;

public interface IBasemapFactory
{
    Basemap CreateBasemap(IBaseMapViewModel basemap);
}
