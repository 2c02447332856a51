/*
 * Turns a basemap description into a runtime Basemap, and may return null instead.
 */
using Esri.ArcGISRuntime.Mapping;
using Pelravel.Responder.Core.Mapping.Services.Basemap;

namespace Pelravel.Responder.Core.Mapping.ViewModels.Basemaps
{
    public interface IBasemapFactory
    {
        Basemap? CreateBasemap(IBasemap basemap);
    }
}
