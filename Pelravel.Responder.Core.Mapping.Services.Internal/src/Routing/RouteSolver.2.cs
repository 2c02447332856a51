/*
 * Solves a route between two stops with the ArcGIS Runtime network analysis task and wraps the
 * outcome in a success or error result. Both public overloads end in one method that opens a
 * logging scope, runs the internal solver, and turns a null origin, a missing route, cancellation
 * or any other exception into a RouteError. The internal solver creates a RouteTask from the
 * configured service URI, builds the parameters, solves, and passes the ArcGIS result to the
 * parameterized factory. Cancellation is seen only through checks between the awaited steps, since
 * the token is not handed to the ArcGIS calls.
 */
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.Factory;
using RouteParameters = Esri.ArcGISRuntime.Tasks.NetworkAnalysis.RouteParameters;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RouteSolver : IRouteSolver
{
    /// <summary>
    /// Applied only to the origin stop; the destination keeps whatever curb approach ToStop gives
    /// it.
    /// </summary>
    private static readonly CurbApproach OriginCurbApproach = CurbApproach.RightSide;
    private readonly ILogger<RouteSolver> _logger;
    private readonly IMapLocationService _mapLocationService;
    private readonly IParameterizedFactory _parameterizedFactory;
    private readonly Uri _routingServiceUri;

    public RouteSolver(
        ILogger<RouteSolver> logger,
        IOptions<RoutingSettings> settings,
        IMapLocationService mapLocationService,
        IParameterizedFactory parameterizedFactory)
    {
        _logger = logger;
        // The URL is parsed once, here, so a malformed RoutingServiceUrl makes construction throw
        // instead of a later solve.
        _routingServiceUri = new Uri(settings.Value.RoutingServiceUrl);
        _mapLocationService = mapLocationService;
        _parameterizedFactory = parameterizedFactory;
    }

    public Task<IRouteResult> SolveRouteAsync(
        RouteStop destination,
        CancellationToken token)
    {
        // Uses the location service's last known location as the origin, so the result depends on
        // that location having been set.
        return SolveRouteAsync(_mapLocationService.LastKnownLocation.ToRouteStop(), destination, token);
    }

    public async Task<IRouteResult> SolveRouteAsync(RouteStop origin, RouteStop destination, CancellationToken token)
    {
        using IDisposable scope = _logger.NewScope(s => s.OperationCategory(OperationCategory.Routing).AddProperty("operation", "SolveRoute"));

        _logger.LogStartOperation("Solving route");

        try
        {
            // A null origin is reported as InvalidDestination before any ArcGIS work is started.
            if (origin == null)
                return GenerateAndLogError(RouteError.InvalidDestination);

            IRoute? route = await InternalSolveRouteAsync(origin, destination, token);

            if (route is null)
                return GenerateAndLogError(RouteError.NoRouteFound);

            _logger.LogEndOperationSuccess("Successfully found route");
            return RouteGenerationResult.GenerateSuccess(route);
        }
        catch (OperationCanceledException ex)
        {
            // This clause comes before the general one, so cancellation, including a
            // TaskCanceledException, is reported as Canceled and not FailedToSolve.
            return GenerateAndLogError(RouteError.Canceled, ex);
        }
        catch (Exception ex)
        {
            return GenerateAndLogError(RouteError.FailedToSolve, ex);
        }
    }

    private async Task<IRoute?> InternalSolveRouteAsync(
        RouteStop origin,
        RouteStop destination,
        CancellationToken token)
    {
        token.ThrowIfCancellationRequested();

        // A new RouteTask is created on every solve rather than reused between calls.
        RouteTask routeTask = await RouteTask.CreateAsync(_routingServiceUri);

        token.ThrowIfCancellationRequested();

        RouteParameters parameters = await GenerateArcGisParametersAsync(routeTask, origin, destination);

        token.ThrowIfCancellationRequested();

        using (_logger.NewScope(s => s.Operation(CommsOperation.GetDirectionsAndRoutingData)))
        {
            _logger.LogStartOperation("ArcGIS solving route");

            RouteResult routeTaskResult = await routeTask.SolveRouteAsync(parameters);

            token.ThrowIfCancellationRequested();

            // An empty result becomes null, which the caller reports as NoRouteFound.
            if (routeTaskResult.Routes.Count == 0)
            {
                _logger.LogEndOperationWarning("ArcGIS found no routes");
                return null;
            }

            _logger.LogEndOperationSuccess("ArcGIS found {RouteCount} routes", routeTaskResult.Routes.Count);

            // The whole RouteResult, with all its routes, goes to the factory to build the
            // ArcGisRoute.
            return CreateRouteFromArcGis(routeTaskResult);
        }
    }

    private IRouteResult GenerateAndLogError(RouteError error, Exception? ex = null)
    {
        // Only the exception cases pass the exception to the logger, so their failure entries
        // carry its details.
        if (ex is null)
            _logger.LogEndOperationFailure("Unable to find route: {routeError}", error);
        else
            _logger.LogEndOperationFailure(ex, "Error finding route: {routeError}", error);

        return RouteGenerationResult.GenerateError(error);
    }

    private IRoute CreateRouteFromArcGis(RouteResult routeResult)
    {
        return _parameterizedFactory.Create<ArcGisRoute, RouteResult>(routeResult);
    }

    private async Task<RouteParameters> GenerateArcGisParametersAsync(
        RouteTask routeTask,
        RouteStop responderOrigin,
        RouteStop responderDestination)
    {
        RouteParameters routeParameters = await routeTask.CreateDefaultParametersAsync();

        Stop origin = responderOrigin.ToStop();
        Stop destination = responderDestination.ToStop();

        // Sets which side of the road the route must start from at the origin.
        origin.CurbApproach = OriginCurbApproach;

        routeParameters.SetStops([origin, destination]);
        routeParameters.ReturnStops = true;
        routeParameters.ReturnDirections = true;
        routeParameters.ReturnRoutes = true;
        // Keeps the origin first and the destination last even if the stops could otherwise be
        // reordered.
        routeParameters.PreserveFirstStop = true;
        routeParameters.PreserveLastStop = true;
        // Asks for directions in the navigation style, alongside the stops and route geometry
        // requested above.
        routeParameters.DirectionsStyle = DirectionsStyle.Navigation;

        return routeParameters;
    }
}
