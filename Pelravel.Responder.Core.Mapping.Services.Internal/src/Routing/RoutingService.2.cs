/*
 * Creates routing objects for the map. Each new Router, built for a destination stop, is
 * registered with a pending task runner configured from RoutingSettings, and the same instance is
 * returned as the IRouter. Trackers for a router are either the custom responder tracker or the
 * ArcGIS one, chosen by a feature flag.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RoutingService : IRoutingService
{
    private readonly ILogger<RoutingService> _logger;
    private readonly IPendingTaskRunner _pendingTaskRunner;
    private readonly IParameterizedFactory _parameterizedFactory;
    private readonly IFeatureService _featureService;

    public RoutingService(ILogger<RoutingService> logger,
        IOptions<RoutingSettings> settings,
        IParameterizedFactory parameterizedFactory,
        IPendingTaskRunnerFactory pendingTaskRunnerFactory,
        IFeatureService featureService)
    {
        _logger = logger;
        _parameterizedFactory = parameterizedFactory;
        _featureService = featureService;
        // One runner is created per service from the runner settings, and every router this
        // service creates is added to it.
        _pendingTaskRunner = pendingTaskRunnerFactory.Create(settings.Value.Runner);
    }

    public IRouter CreateRouter(RouteStop destination)
    {
        var routeTask = _parameterizedFactory.Create<Router, RouteStop>(destination);
        _pendingTaskRunner.Add(routeTask);
        // The same object that was queued with the runner is returned, so callers see the state of
        // the running task.
        return routeTask;
    }

    /// <summary>
    /// The feature flag is read on every call, so changing it affects only trackers created
    /// afterwards.
    /// </summary>
    public IRouteTracker CreateTracker(IRouter router)
    {
        // Switch between the custom responder route tracker or the ArcGIS route tracker
        if (_featureService.IsCustomRouteTrackerEnabled())
        {
            return _parameterizedFactory.Create<ResponderRouteTracker, IRouter>(router);
        }

        return _parameterizedFactory.Create<ArcGisRouteTracker, IRouter>(router);
    }
}
