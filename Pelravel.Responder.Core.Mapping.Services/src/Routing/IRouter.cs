using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// Router instance -solves routes- with a fixed destination until not needed anymore.
    /// The lifetime of each instance should not exceed the lifetime of its creator.
    /// Implementations may pool these.
    /// </summary>
    public interface IRouter : IDisposable
    {
        /// <summary>
        /// Easiest to use, single shot solve with user error handling.
        /// </summary>
        /// <returns>After completion, <see cref="State"/> is set to either <see cref="IRouterState.RouteSolveState.Inactive"/> or <see cref="IRouterState.RouteSolveState.Pending"/>.</returns>
        Task<IRouteResult> SolveAsync(CancellationToken cancellationToken);


        /// <summary>
        /// Tries to find a route until canceled <see cref="CancelSolve"/> or until route found.
        /// Use with <see cref="StateChanged" /> and/or <see cref="IRouterState.LatestFoundRoute" /> to monitor the progress.
        /// </summary>
        /// <param name="retryOnError">Set to <see langword="true"/> to ignore <see cref="RouteError.RouteNotFound"/> errors and retry again automatically.
        /// Set to <see langword="false" /> to attempt again only when found to be relevant.</param>
        void StartSolve(bool retryOnError = false);

        /// <summary>
        /// Cancels solving.
        /// </summary>
        void CancelSolve();

        /// <summary>
        /// Call this method when the user-perceived destination changes.
        /// Stops any ongoing solve operation and clears the routing result.
        /// </summary>
        void Clear();

        /// <summary>
        /// Raised when any element of <see cref="State"/> changes. Synchronous, though may trigger work that is async like new solve attempt.
        /// </summary>
        event EventHandler<RouterEventArgs> StateChanged;

        /// <summary>
        /// State of the router.
        /// </summary>
        IRouterState State { get; }
    }
}
