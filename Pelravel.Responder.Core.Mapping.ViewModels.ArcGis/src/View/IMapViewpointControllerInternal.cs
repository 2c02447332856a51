using System.Threading.Tasks;
using Esri.ArcGISRuntime.Geometry;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.View;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.View
{
    /// <summary>
    /// Extension of <see cref="IMapViewpointController" />.
    /// </summary>
    public interface IMapViewpointControllerInternal : IMapViewpointController, IBaseChildControllerInternal,
        IParameterized<IMapControllerInternal>, IDestructible
    {
        /// <summary>
        /// Set the map center at specified geometry.
        /// </summary>
        /// <param name="geometry">The geometry to pan to.</param>
        /// <param name="padding">Screen distance (DIPs) to pad around the geometry.</param>
        /// <returns>A <see cref="Task"/> to await.</returns>
        Task SetMapCenterAsync(Geometry geometry, double padding = 0.0);

        /// <summary>
        /// Whether every given location lies within the visible area of the map view.
        /// </summary>
        /// <param name="geoCoordinate">The locations as geographic coordinates.</param>
        /// <returns>False when no view is attached or no location is given.</returns>
        bool IsInView(params GeoCoordinate[] geoCoordinate);

        /// <summary>
        /// Centres the map view, north up, on the last known location at the current scale.
        /// </summary>
        void ResetToCurrentLocation();
    }
}
