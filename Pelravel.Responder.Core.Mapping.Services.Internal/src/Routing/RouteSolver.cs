/*
 * Solves a route between two stops by walking the configured routing sources in order and
 * returning the first route any of them yields. Each source becomes an ArcGIS RouteTask: online
 * through the configured service URI with a five-second creation limit, or offline through the
 * loaded map's network dataset. Each task is then given default parameters plus the two stops and
 * solved. Failures within one source are logged and turned into null so the next source is tried.
 * Only a null origin, all sources failing, cancellation or an unexpected exception come back as an
 * error result.
 */
using Esri.ArcGISRuntime;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Tasks.NetworkAnalysis;
using Esri.ArcGISRuntime.UI;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.Util.ArcGis.Extensions;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RouteSolver : IRouteSolver
{
    private readonly ILogger<RouteSolver> _logger;
    /// <summary>
    /// Parsed once at construction, so a null or malformed RoutingServiceUrl makes the constructor
    /// throw.
    /// </summary>
    private readonly Uri _routingServiceUri;
    private readonly IMapLocationService _mapLocationService;
    private readonly IParameterizedFactory _parameterizedFactory;
    private readonly IOfflineMapManager _offlineMapManager;
    private readonly ISpecService _specService;
    private readonly ITimeProvider _timeProvider;

    public RouteSolver(ILogger<RouteSolver> logger, IOptions<RoutingSettings> settings,
        IMapLocationService mapLocationService, IParameterizedFactory parameterizedFactory, IOfflineMapManager offlineMapManager,
        ISpecService specService, ITimeProvider timeProvider)
    {
        _logger = logger;
        _routingServiceUri = new Uri(settings.Value.RoutingServiceUrl);
        _mapLocationService = mapLocationService;
        _parameterizedFactory = parameterizedFactory;
        _offlineMapManager = offlineMapManager;
        _specService = specService;
        _timeProvider = timeProvider;
    }

    #region API

    /// <summary>
    /// Uses the last known location as the origin. If ToRouteStop yields null, the overload returns
    /// MissingStartingLocation.
    /// </summary>
    public Task<IRouteResult> SolveRouteAsync(RouteStop destination, CancellationToken token)
    {
        return SolveRouteAsync(_mapLocationService.LastKnownLocation.ToRouteStop(), destination, token);
    }

    /// <summary>
    /// Limits only the online RouteTask creation, not the solve that follows.
    /// </summary>
    private static readonly TimeSpan s_onlineRouteTimeout = TimeSpan.FromSeconds(5);
    /// <summary>
    /// Applied to the origin only. The destination keeps whatever curb approach ToStop gives it.
    /// </summary>
    private const CurbApproach OriginCurbApproach = CurbApproach.RightSide;


    public async Task<IRouteResult> SolveRouteAsync(RouteStop origin, RouteStop destination, CancellationToken token)
    {

        // The scope tags every log entry of this call, including those from nested source
        // attempts, with the routing category.
        using var _ = _logger.NewScope(static s => s.OperationCategory(OperationCategory.Application)
            .AddProperty("operation", "SolveRoute"));
        try
        {
            _logger.LogStartOperation("Solving route");

            // Checked before any source is tried. The destination is not checked here.
            if (origin == null)
            {
                return GenerateAndLogError(RouteError.NoCurrentLocation);
            }

            var solvedRoute = await InternalSolveRouteAsync(origin, destination, token);
            // Null means every source was skipped, failed or found no route.
            if (solvedRoute == null)
            {
                return GenerateAndLogError(RouteError.RouteNotFound);
            }

            _logger.LogEndOperationSuccess("Successfully found route");
            return RouteGenerationResult.GenerateSuccess(solvedRoute);
        }
        catch (OperationCanceledException ex)
        {
            // Cancellation becomes a Cancelled result instead of being rethrown, so this method
            // never throws OperationCanceledException to its caller.
            return GenerateAndLogError(RouteError.Cancelled, ex);
        }
        catch (Exception ex)
        {
            // Any exception not absorbed per source, such as one from reading the spec, becomes
            // Unexpected.
            return GenerateAndLogError(RouteError.Unexpected, ex);
        }
    }

    #endregion

    #region Private

    private Task<IRoute> InternalSolveRouteAsync(RouteStop origin, RouteStop destination, CancellationToken token)
    {
        token.ThrowIfCancellationRequested();
        // The enumerator is consumed lazily, so a source is only turned into a task when every
        // earlier one produced no route.
        var routingSources = _specService.AvailableSpec.Gis.Routing.Sources.GetEnumerator();
        return GetRouteFromSourcesAsync(routingSources, origin, destination, token);
    }

    private async Task<IRoute> GetRouteFromSourcesAsync(IEnumerator<IRoutingSource> routingSources, RouteStop origin, RouteStop destination, CancellationToken token)
    {
        IRoute solvedRoute = null;

        // Stops at the first non-null route. Example: with sources [online, offline], if online
        // task creation fails, offline is tried next. If offline then solves, online is not
        // retried.
        while (solvedRoute == null && routingSources.MoveNext())
        {
            var currentSource = routingSources.Current;

            var routeTask = await TryCreateRouteTaskAsync(currentSource);

            if (routeTask != null)
            {
                // Checked only once a task exists, so a skipped source never throws here.
                token.ThrowIfCancellationRequested();

                // Get a route based on a route task
                solvedRoute = await SolveRouteTaskAsync(routeTask, currentSource, origin, destination, token);
            }
        }

        return solvedRoute;
    }

    private async Task<RouteTask> TryCreateRouteTaskAsync(IRoutingSource currentSource)
    {
        RouteTask routeTask = null;

        if (currentSource is ArcGisOnlineRoutingSource)
        {
            _logger.LogInformation("Attempting to solve route online");
            routeTask = await TryCreateOnlineRouteTaskAsync(_routingServiceUri);
        }

        else if (currentSource is MobileMapPackageRoutingSource)
        {
            _logger.LogInformation("Attempting to solve route offline");
            // The offline path needs a loaded map that is valid for routing. Otherwise the source
            // is skipped with a warning instead of failing.
            if (_offlineMapManager.HasValidMapForRouting())
            {
                routeTask = await TryCreateOfflineRouteTaskAsync(_offlineMapManager.LoadedMap.NetworkDataset);
            }
            else
            {
                _logger.LogWarning("Offline map network dataset unavailable, skipping offline route solving");
            }
        }


        else
        {
            // Unknown source types are skipped, not treated as errors.
            _logger.LogWarning("Unsupported routing source type {sourceType}, skipping", currentSource);
        }

        return routeTask;
    }

    private async Task<RouteTask> TryCreateOnlineRouteTaskAsync(Uri serviceUri)
    {
        try
        {
            // Any exception from creating the task or waiting on it is logged and mapped to null,
            // so the next source can be tried.
            var pendingSolvedRoute = RouteTask.CreateAsync(serviceUri);

            return await _timeProvider.WaitAsync(pendingSolvedRoute, s_onlineRouteTimeout);

        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Unable to create online route task");
            return null;
        }
    }

    private async Task<RouteTask> TryCreateOfflineRouteTaskAsync(TransportationNetworkDataset transportationNetwork)
    {
        try
        {
            // Offline creation has no time limit, unlike the online path.
            return await RouteTask.CreateAsync(transportationNetwork);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Unable to create offline route task");
            return null;
        }
    }

    private async Task<IRoute> SolveRouteTaskAsync(RouteTask routeTask, IRoutingSource routingSource, RouteStop origin, RouteStop destination, CancellationToken token)
    {
        // This nested scope marks the solve as a route request within the outer routing scope.
        using var _ = _logger.NewScope(static s => s.Operation(CommsOperation.SolveArcGisRoute));
        try
        {
            _logger.LogStartOperation("ArcGIS solving route");
            // Parameters are built before the cancellation check, so a cancel during that await is
            // noticed before solving starts.
            var arcGisParameters = await GenerateArcGisParametersAsync(routeTask, origin, destination);
            token.ThrowIfCancellationRequested();

            var routeResult = await routeTask.SolveRouteAsync(arcGisParameters);
            // A cancellation during the solve discards its result. The exception is not an ArcGIS
            // error, so it reaches the caller's Cancelled handling.
            token.ThrowIfCancellationRequested();

            // An empty route list is treated like a failure, and null lets the next source try.
            if (routeResult.Routes.Count == 0)
            {
                _logger.LogEndOperationWarning("ArcGIS found no routes");

                return null;
            }

            _logger.LogEndOperationSuccess("ArcGIS found {RouteCount} routes", routeResult.Routes.Count);
            return CreateRouteFromArcGis(routeResult, routingSource);
        }
        catch (ArcGISRuntimeException ex)
        {
            // Only ArcGIS runtime errors are absorbed per source. Other exceptions end the whole
            // search as Unexpected.
            _logger.LogEndOperationFailure(ex, "ArcGIS encountered an error while solving route");
            return null;
        }
    }

    /// <summary>
    /// Logs with the exception when one is given and with only the error code otherwise. Either way
    /// it returns an error result carrying that code.
    /// </summary>
    private IRouteResult GenerateAndLogError(RouteError error, Exception ex = null)
    {
        if (ex == null)
        {
            _logger.LogEndOperationFailure("Unable to find route: {routeError}", error);
        }
        else
        {
            _logger.LogEndOperationFailure(ex, "Error finding route: {routeError}", error);
        }

        return RouteGenerationResult.GenerateError(error);
    }

    private ArcGisRoute CreateRouteFromArcGis(RouteResult routeResult, IRoutingSource routingSource)
    {
        // The route is built from both the result and its source. RoutingService reads that source
        // later to choose a tracker.
        return _parameterizedFactory.Create<ArcGisRoute, RouteResult, IRoutingSource>(routeResult, routingSource);
    }

    /// <summary>
    /// Starts from the task's default parameters, so any defaults the task supplies stay in force
    /// unless they are overridden below.
    /// </summary>
    private static async Task<RouteParameters> GenerateArcGisParametersAsync(RouteTask routeTask, RouteStop responderOrigin, RouteStop responderDestination)
    {
        var routeParameters = await routeTask.CreateDefaultParametersAsync();

        var arcGisOrigin = responderOrigin.ToStop();
        var arcGisDestination = responderDestination.ToStop();

        arcGisOrigin.CurbApproach = OriginCurbApproach;

        // Order matters: origin first, then destination.
        routeParameters.SetStops([arcGisOrigin, arcGisDestination]);

        routeParameters.ReturnStops = true;
        routeParameters.ReturnDirections = true;
        routeParameters.ReturnRoutes = true;

        // Preserving both ends keeps the origin first and the destination last in the solved
        // route.
        routeParameters.PreserveFirstStop = true;
        routeParameters.PreserveLastStop = true;

        routeParameters.DirectionsStyle = DirectionsStyle.Navigation;

        return routeParameters;
    }

    #endregion
}
