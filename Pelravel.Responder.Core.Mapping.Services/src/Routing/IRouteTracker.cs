using System;
using Esri.ArcGISRuntime.Geometry;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// Tracks the users progress along a route.
    /// </summary>
    public interface IRouteTracker : IDisposable
    {
        /// <summary>
        /// Raised when tracking status changes. Includes location, on-route status, maneuver progress, etc.
        /// </summary>
        event EventHandler<RouteTrackingEventArgs> TrackingStatusChanged;

        /// <summary>
        /// Raised when the router state changes.
        /// </summary>
        event EventHandler<RouterEventArgs> RouterStateChanged;

        /// <summary>
        /// The route being tracked.
        /// </summary>
        IRoute Route { get; }
    }

    public interface IRouteTrackingProgress
    {
        /// <summary>
        /// Represents the remaining distance along the maneuver or route.
        /// </summary>
        Polyline RemainingGeometry { get; }

        /// <summary>
        /// Represents the traversed distance along the maneuver or route.
        /// </summary>
        Polyline TraversedGeometry { get; }

        /// <summary>
        /// The remaining distance until the maneuver or route termination.
        /// </summary>
        double RemainingDistanceMeters { get; }
    }
}
