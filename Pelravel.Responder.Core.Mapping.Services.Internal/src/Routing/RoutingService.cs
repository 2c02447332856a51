/*
 * Creates routers for a destination and chooses a tracker type from a router's latest route. Each
 * router is built by the parameterized factory and added to a single pending-task runner created
 * from the routing settings.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData.Routing;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Routing;

public class RoutingService : IRoutingService
{
    private readonly ILogger<RoutingService> _logger;
    private readonly IPendingTaskRunner _pendingTaskRunner;
    private readonly IParameterizedFactory _parameterizedFactory;

    public RoutingService(ILogger<RoutingService> logger, IOptions<RoutingSettings> settings,
        IParameterizedFactory parameterizedFactory, IPendingTaskRunnerFactory pendingTaskRunnerFactory)
    {
        _logger = logger;
        _parameterizedFactory = parameterizedFactory;
        // One runner per service, configured from the Runner settings and shared by every router
        // this service creates.
        _pendingTaskRunner = pendingTaskRunnerFactory.Create(settings.Value.Runner);
    }

    #region API

    public IRouter CreateRouter(RouteStop destination)
    {
        var router = _parameterizedFactory.Create<Router, RouteStop>(destination);
        _pendingTaskRunner.Add(router);
        return router;
    }

    public IRouteTracker CreateTracker(IRouter router)
    {
        // Only a route from the online source whose Tracker is ArcGis gets the ArcGIS tracker.
        // Offline routes, any other Tracker value and a router with no route yet get
        // ResponderRouteTracker.
        if (router.State.LatestFoundRoute is ArcGisRoute { RoutingSource: ArcGisOnlineRoutingSource { Tracker: Tracker.ArcGis } })
        {
            return _parameterizedFactory.Create<ArcGisRouteTracker, IRouter>(router);
        }
        else
        {
            return _parameterizedFactory.Create<ResponderRouteTracker, IRouter>(router);
        }
    }

    #endregion
}
