/*
 * Creates route results through two static factories: each sets exactly one of Route or RouteError
 * and leaves the other unassigned.
 */
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public partial class RouteGenerationResult: IRouteResult
{
    public static IRouteResult GenerateSuccess(IRoute route)
    {
        return new RouteGenerationResult
        {
            Route = route
        };
    }

    /// <summary>
    /// Route is not set here, so only RouteError carries the outcome.
    /// </summary>
    public static IRouteResult GenerateError(RouteError error)
    {
        return new RouteGenerationResult
        {
            RouteError = error
        };
    }
}
