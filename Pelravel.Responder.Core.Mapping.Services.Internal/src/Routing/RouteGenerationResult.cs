/*
 * Factory methods build a result holding either a route or a route error, leaving the other
 * property unset.
 */
using Pelravel.Responder.Core.Mapping.Services.Routing;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public partial class RouteGenerationResult : IRouteResult
{
    public IRoute? Route { get; private init; }

    public RouteError? RouteError { get; private init; }

    public static IRouteResult GenerateSuccess(IRoute route)
    {
        return new RouteGenerationResult() { Route = route };
    }

    public static IRouteResult GenerateError(RouteError error)
    {
        return new RouteGenerationResult() { RouteError = error };
    }
}
