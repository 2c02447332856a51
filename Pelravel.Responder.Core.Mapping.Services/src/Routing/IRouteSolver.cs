using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// Solves routes.
    /// Shared instance across the system.
    /// </summary>
    public interface IRouteSolver
    {
        /// <summary>
        /// Calculates a route to <paramref name="destination"/>. Implementation assumes current <see cref="IMapLocationService"/> location as the route origin.
        /// </summary>
        /// <param name="destination">Coordinates to route the user to.</param>
        /// <param name="cancellationToken">To cancel the request. Route solving can take 10+ seconds so capping the time is recommended.</param>
        /// <returns><see cref="Task"/> that resolves to <see cref="IRouteResult"/>.</returns>
        Task<IRouteResult> SolveRouteAsync(RouteStop destination, CancellationToken cancellationToken);

        /// <summary>
        /// Calculates a two-waypoint route out of provided origin and destination.
        /// </summary>
        /// <param name="destination">Coordinates to route the user to.</param>
        /// <param name="origin">Origin for the two-waypoint route.</param>
        /// <param name="cancellationToken">To cancel the request. Route solving can take 10+ seconds so capping the time is recommended.</param>
        /// <returns><see cref="Task"/> that resolves to <see cref="IRouteResult"/>.</returns>
        Task<IRouteResult> SolveRouteAsync(RouteStop origin, RouteStop destination, CancellationToken cancellationToken);
    }
}
