using System;
using System.Collections.Generic;
using Esri.ArcGISRuntime.Geometry;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// The result of a <see cref="IRouteSolver.SolveRouteAsync"/>.
    /// </summary>
    public interface IRoute : IDisposable
    {
        /// <summary>
        /// The geometry of the route.
        /// </summary>
        Polyline RouteGeometry { get; }

        /// <summary>
        /// The bounding box of the destination plus tolerance, aiming to limit approach direction.
        /// </summary>
        Envelope BoundingBoxWithTolerance { get; }

        /// <summary>
        /// The length, in meters, of the route.
        /// </summary>
        double LengthInMeters { get; }

        /// <summary>
        /// The maneuvers along the route, in order.
        /// </summary>
        IReadOnlyList<IRouteManeuver> Maneuvers { get; }

        /// <summary>
        /// The start of the route.
        /// </summary>
        RouteStop Start { get; }

        /// <summary>
        /// The destination of the route.
        /// </summary>
        RouteStop End { get; }
    }
}
