using System;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// The arguments for <see cref="IRouter.StateChanged"/>.
    /// </summary>
    public class RouterEventArgs : EventArgs
    {
        /// <summary>
        /// <see langword="true"/> when <see cref="IRouterState.SolveState"/> has changed, otherwise <see langword="false"/>.
        /// </summary>
        public bool SolveStateChanged { get; init; }

        /// <summary>
        /// <see langword="true"/> when <see cref="IRouterState.LatestSolveAttemptResult"/> has been set, otherwise <see langword="false"/>.
        /// </summary>
        public bool SolveAttemptCompleted { get; init; }

        /// <summary>
        /// <see langword="true"/> when <see cref="IRouterState.LatestSolveAttemptResult"/> has succeeded
        /// and <see cref="IRouterState.LatestFoundRoute"/> has been set, otherwise <see langword="false"/>.
        /// </summary>
        public bool RouteFound { get; init; }

        /// <summary>
        /// The state of the sender.
        /// </summary>
        public IRouterState State { get; init; } = default!;
    }



    /// <summary>
    /// Stores data for a stop on a <see cref="IRoute"/>.
    /// Supports specifying optional bearing for destination arrival direction.
    /// </summary>
    public class RouteStop
    {
        public RouteStop(GeoCoordinate? location)
        {
            Location = location;
            Name = string.Empty;
            Bearing = double.NaN;
            BearingTolerance = 180;
        }

        /// <summary>
        /// The location of the stop on the route.
        /// </summary>
        public GeoCoordinate? Location { get; }

        /// <summary>
        /// The printable name of the stop.
        /// </summary>
        public string Name { get; init; }

        /// <summary>
        /// Defines the desired bearing (range 0-360) when reaching the destination.
        /// Has no impact on origin stop.
        /// </summary>
        public double Bearing { get; init; }

        /// <summary>
        /// Defines the allowed tolerance when approaching <see cref="Bearing"/> at destination (range 0-180).
        /// E.g. <see cref="Bearing"/> of 320 and <see cref="BearingTolerance"/> of 30 directs the users
        /// to approach the destination from 290 heading to 350.
        /// Has no impact on origin stop.
        /// </summary>
        public double BearingTolerance { get; init; }
    }
}
