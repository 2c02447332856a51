using System;
using Esri.ArcGISRuntime.Geometry;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// A waypoint on a <see cref="IRoute"/>, with direction text and logic
    /// about determining whether the user has reached this waypoint.
    /// </summary>
    public interface IRouteManeuver
    {
        /// <summary>
        /// The type of maneuver.
        /// </summary>
        RouteDirectionManeuverType ManeuverType { get; }

        /// <summary>
        /// 0-based index of the maneuver along the route.
        /// </summary>
        int Index { get; }

        /// <summary>
        /// The duration of the drive.
        /// </summary>
        TimeSpan Duration { get; }

        /// <summary>
        /// The geometry of the route on this maneuver.
        /// </summary>
        Polyline Geometry { get; }

        /// <summary>
        /// The bounding box of the destination plus tolerance, aiming to limit approach direction.
        /// </summary>
        Envelope BoundingBoxWithTolerance { get; }

        /// <summary>
        /// The length of the route from the start of the route to the start of this maneuver.
        /// </summary>
        double LengthInMetersToManeuver { get; }

        /// <summary>
        /// The length of the maneuver, in meters.
        /// </summary>
        double LengthInMeters { get; }

        /// <summary>
        /// <see langword="true" /> if this the last maneuver of the route, or <see langword="false" /> otherwise.
        /// Used for enabling destination approach analysis.
        /// </summary>
        bool IsDestination { get; }

        /// <summary>
        /// User-readable description of the maneuver.
        /// </summary>
        string DirectionText { get; }
    }
}
