using Esri.ArcGISRuntime.Location;
using Esri.ArcGISRuntime.UI;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.LocationDisplay;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System;

namespace Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.LocationDisplay
{
    /// <summary>
    /// Extension of <see cref="IMapLocationDisplayController"/>.
    /// </summary>
    public interface IMapLocationDisplayControllerInternal : IMapLocationDisplayController, IBaseChildControllerInternal,
       IParameterized<IMapControllerInternal>, IDestructible
    {
        /// <summary>
        /// Raised when the data sources status changes or an error occurs.
        /// </summary>
        event EventHandler StatusUpdated;

        /// <summary>
        /// Raised when the mode changes.
        /// </summary>
        event EventHandler AutoPanModeChanged;

        /// <summary>
        /// Gets or sets the mode.
        /// </summary>
        LocationDisplayAutoPanMode AutoPanMode { get; set; }

        /// <summary>
        /// Gets whether an enabled data source is available.
        /// </summary>
        bool IsAvailable { get; }

        /// <summary>
        /// Start tracking.
        /// </summary>
        /// <param name="tracker">The <see cref="IRouteTracker"/> to track.</param>
        void StartTracking(IRouteTracker tracker);

        /// <summary>
        /// Stops tracking routes.
        /// </summary>
        void StopTracking();

        /// <summary>
        /// Gets the last known <see cref="Location"/> provided by this device.
        /// </summary>
        /// <returns>The last known location .</returns>
        Location GetLastKnownLocation();
    }
}
