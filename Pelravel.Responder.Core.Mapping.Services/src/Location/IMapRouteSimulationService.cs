using System;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.LocationServices.Location;

namespace Pelravel.Responder.Core.Mapping.Services.Location
{
    /// <summary>
    /// Provides a simulated location provider that feeds location updates along a route.
    /// </summary>
    public interface IMapRouteSimulationService : IMapLocationServiceCore
    {
        event EventHandler RouteSimEnabledChanged;

        /// <summary>
        /// True if route simulation is enabled and live location service should not be used.
        /// </summary>
        bool IsFeatureEnabled { get; }

        /// <summary>
        /// True if route simulation is currently enabled, otherwise False.
        /// When false, <see cref="StartSimulation"/> won't do anything.
        /// </summary>
        bool IsRouteSimEnabled { get; set; }

        /// <summary>
        /// Iteration rate for simulation updates, in meters per second.
        /// </summary>
        double IterationRate { get; set; }

        /// <summary>
        /// The name of the destination of the <see cref="IRoute"/>.
        /// Returns <see cref="string.Empty"/> when <see cref="IsRouteSimEnabled"/> is <see langword="false"/>.
        /// </summary>
        string Destination { get; }

        /// <summary>
        /// Starts the simulation for the given <paramref name="route"/>.
        /// If route is already being simulated, or if simulation has been disabled, nothing happens. 
        /// </summary>
        void StartSimulation(IRoute route);

        /// <summary>
        /// Stops the simulation entirely, current route or not. 
        /// </summary>
        void StopSimulation();

        /// <summary>
        /// Move the simulated bus to a new location, while simulation is enabled but inactive.
        /// Ignores coordinates that aren't on any existing route.
        /// </summary>
        void SetLocation(GeoCoordinate geoCoordinate, double bearing = 0);

        /// <summary>
        /// Shorthand for <see cref="SetLocation"/> with <see langword="default"/> values.
        /// </summary>
        void ResetLocation();
    }
}
