namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    public interface IRouterState
    {
        public enum RouteSolveState
        {
            /// <summary>
            /// Route solving is not in progress.
            /// </summary>
            Inactive,
            /// <summary>
            /// Route solving has been scheduled, but is not yet in progress. 
            /// Solving is typically scheduled after a route is requested and location is established. 
            /// </summary>
            Pending,
            /// <summary>
            /// Solving is in progress.
            /// </summary>
            InProgress
        }

        /// <summary>
        /// Messages the caller of the current state <see cref="SolveState"/>.
        /// </summary>
        RouteSolveState SolveState { get; }

        /// <summary>
        /// The latest route result returned by the underlying <see cref="IRouteSolver"/>.
        /// This object shouldn't be stored outside of the current instance of <see cref="IRouter"/>.
        /// </summary>
        IRouteResult? LatestSolveAttemptResult { get; }

        /// <summary>
        /// The latest found route after a successful solve attempt.
        /// This object shouldn't be stored outside of the current instance of <see cref="IRouter"/>.
        /// </summary>
        IRoute? LatestFoundRoute { get; }
    }
}
