/*
 * A basemap taken from the loaded offline map package.
 */
namespace Pelravel.Responder.Core.Mapping.Services.Basemap
{
    public interface IOfflineBasemap : IBasemap
    {
        /// <summary>
        /// The map engine's basemap from the package.
        /// </summary>
        Esri.ArcGISRuntime.Mapping.Basemap Basemap { get; }
    }
}
