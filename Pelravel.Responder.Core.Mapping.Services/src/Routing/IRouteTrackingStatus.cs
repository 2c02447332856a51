using EsriLocation = Esri.ArcGISRuntime.Location.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// Tracks the users progress along a route.
    /// </summary>
    public interface IRouteTrackingStatus
    {
        /// <summary>
        /// The index of the current maneuver.
        /// When route is not found or is in error, represents the index of the last maneuver.
        /// </summary>
        int CurrentManeuverIndex { get; }

        /// <summary>
        /// The current destination status.
        /// </summary>
        RouteDirectionStatus DestinationStatus { get; }
         
        /// <summary>
        /// Tracks progress along the current route.
        /// </summary>
        IRouteTrackingProgress RouteProgress { get; }

        /// <summary>
        /// Tracks progress along the current maneuver.
        /// </summary>
        IRouteTrackingProgress ManeuverProgress { get; }

        /// <summary>
        /// Represents the last location, possibly map-matched to be on the route.
        /// </summary>
        EsriLocation DisplayLocation { get; }

        /// <summary>
        /// <see langword="true" /> if the user is determined to be currently on or off route, for example following the suggested route.
        /// If no route has been found or the user has arrived at the destination, this value will be <see langword="false" />.
        /// </summary>
        bool IsOnRoute { get; }

        /// <summary>
        /// <see langword="true" /> if the route solver is currently calculating the route.
        /// </summary>
        bool IsCalculating { get; }
    }
}
