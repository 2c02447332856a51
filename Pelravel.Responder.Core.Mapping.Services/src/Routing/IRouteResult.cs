using Pelravel.Responder.Core.Mapping.Services.Internal.Generated;

namespace Pelravel.Responder.Core.Mapping.Services.Routing
{
    /// <summary>
    /// The result of a <see cref="IRouteSolver.SolveRouteAsync"/>.
    /// </summary>
    public interface IRouteResult
    {
        /// <summary>
        /// The <see cref="IRoute"/>, if the request succeeded.
        /// </summary>
        IRoute Route { get; }

        /// <summary>
        /// The error, if the request failed.
        /// </summary>
        RouteError? RouteError { get; }

        /// <summary>
        /// <see langword="true"/>, if <see cref="RouteError"/> is not <see langword="null"/>.
        /// </summary>
        public bool IsError => RouteError != null;
    }
}
