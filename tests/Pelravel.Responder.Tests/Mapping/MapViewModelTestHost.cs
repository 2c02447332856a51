/*
 * Builds a program run on PreferencesTestHost with the map view model registrations, and puts one
 * in-memory MapServices object behind the mapping services those view models depend on. Tests fill
 * its basemap, layer and route result members before opening a map, then sign in and read the view
 * models through Get. Every mapping interface resolves to that one object, the theme service
 * reports success, and the feature and spec services are proxies from
 * ViewModelTestHost.UnusedProxy.
 */
using System.Reflection;
using Microsoft.Extensions.DependencyInjection;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Location;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Core.Mapping.Services.Resilience;
using Pelravel.Responder.Core.Mapping.Services.Routing;
using Pelravel.Responder.Core.Mapping.ViewModels.ArcGis.Controller;
using Pelravel.Responder.Core.Mapping.ViewModels.MapContext;
using Pelravel.Responder.Core.Preferences.ViewModels.LightDarkMode;
using Pelravel.Responder.Infrastructure.LocationServices.Location;
using Pelravel.Responder.Tests.Preferences;
using Pelravel.Responder.Tests.ViewModels;
using ILightDarkModeService = Pelravel.Responder.Infrastructure.ViewModels.DarkMode.ILightDarkModeService;

namespace Pelravel.Responder.Tests.Mapping;

/// <summary>
/// One run of the program with the map view models as the host registers them, on the preferences
/// of PreferencesTestHost. What Core.Mapping.Services.Internal hands in (the agency's basemaps and
/// layers, positions, routes, map load monitoring) comes from <see cref="MapServices"/>, the theme
/// swap (WPF) is a switch, and the feature and spec services of Core.Configuration are unused.
/// </summary>
internal sealed class MapViewModelTestHost : IAsyncDisposable
{
    /// <summary>
    /// Owns the services and the sign-in; this class only adds registrations and passes disposal
    /// on.
    /// </summary>
    private readonly PreferencesTestHost _host;

    public MapViewModelTestHost(string root)
    {
        // Auto-property initialisers run before this body, so Services already holds the instance
        // passed to these registrations. IMapResilienceService is transient, but its factory
        // returns that same instance each time.
        _host = new PreferencesTestHost(root, services => services
            .AddUtilInfrastructureComponents()
            .AddPreferencesViewModelComponents()
            .AddSingleton<ILightDarkModeService>(new Theme())
            .AddMapViewModelComponents()
            .AddMapViewModelArcGisComponents()
            .AddSingleton<IBasemapService>(Services)
            .AddSingleton<IOfflineMapManager>(Services)
            .AddSingleton<IMapLayersService>(Services)
            .AddSingleton<IMapLocationService>(Services)
            .AddSingleton<IMapRouteSimulationService>(Services)
            .AddSingleton<IRoutingService>(Services)
            .AddTransient<IMapResilienceService>(_ => Services)
            .AddSingleton(DispatchProxy.Create<IFeatureService, ViewModelTestHost.UnusedProxy>())
            .AddSingleton(DispatchProxy.Create<ISpecService, ViewModelTestHost.UnusedProxy>()));
    }

    public MapServices Services { get; } = new();

    public ILightDarkModeViewModel Mode => Get<ILightDarkModeViewModel>();

    public T Get<T>() where T : notnull => _host.Get<T>();

    /// <summary>
    /// Starts the host and then signs in the fixed test user, in that order.
    /// </summary>
    public async Task SignInAsync()
    {
        await _host.StartAsync();
        await _host.SignInAsync("alice");
    }

    /// <summary>A map as a screen opens it: the context the program injects, and its controller.</summary>
    public IMapControllerInternal OpenMap() => (IMapControllerInternal)Get<IMapContext>().Controller;

    public ValueTask DisposeAsync() => _host.DisposeAsync();

    private sealed class Theme : ILightDarkModeService
    {
        /// <summary>
        /// Reports every light or dark swap as applied, so mode toggles go through without WPF
        /// resources.
        /// </summary>
        public bool TryUpdateApplicationResources(bool isLightMode) => true;
    }

    /// <summary>The mapping services' side: what the test gives is what the map gets.</summary>
    internal sealed class MapServices : IBasemapService, IOfflineMapManager, IMapLayersService, IMapLocationService,
        IMapRouteSimulationService, IRoutingService, IMapResilienceService
    {
        /// <summary>
        /// GetBasemaps and Layers return these lists themselves, so items added before a map opens
        /// are what it sees.
        /// </summary>
        public List<IBasemap> Basemaps { get; } = [];
        public List<IMapLayer> MapLayers { get; } = [];
        public IRouteResult? RouteResult { get; set; }

        public IEnumerable<IBasemap> GetBasemaps() => Basemaps;
        public bool IsFeatureEnabled => true;

        /// <summary>
        /// These events and the ones below drop their handlers, so none is ever raised.
        /// </summary>
        public event EventHandler? MapLoaded { add { } remove { } }
        /// <summary>
        /// No offline map is loaded and none is valid for routing.
        /// </summary>
        public IOfflineMap? LoadedMap => null;
        public bool HasValidMapForRouting() => false;

        public event EventHandler<MapLayersServiceState>? StateChanged { add { } remove { } }
        /// <summary>
        /// Layers are always reported ready, so consumers read MapLayers without waiting for a
        /// state change.
        /// </summary>
        public MapLayersServiceState State => MapLayersServiceState.Initialized;
        public IReadOnlyCollection<IMapLayer> Layers => MapLayers;
        public void RequestLayersRefresh() { }

        public event EventHandler? StatusUpdated { add { } remove { } }
        public event EventHandler<ILocation>? LocationUpdated { add { } remove { } }
        /// <summary>
        /// No position is known and no initial map location is given.
        /// </summary>
        public ILocation? LastKnownLocation => null;
        public bool IsAvailable => true;
        public GeoCoordinate? GetMapInitialLocation() => null;

        public event EventHandler? RouteSimEnabledChanged { add { } remove { } }
        public bool IsRouteSimEnabled { get; set; }
        public double IterationRate { get; set; }
        public string Destination => "";
        public void StartSimulation(IRoute route) { }
        public void StopSimulation() { }
        public void SetLocation(GeoCoordinate geoCoordinate, double bearing = 0) { }
        public void ResetLocation() { }

        /// <summary>
        /// Each router reads RouteResult when it solves, so tests may set it after the router is
        /// made. Trackers are not supported.
        /// </summary>
        public IRouter CreateRouter(RouteStop destination) => new Router(this);
        public IRouteTracker CreateTracker(IRouter router) => throw new NotSupportedException();

        public void StartMonitoring(IMapLoader map) { }
        public void StopMonitoring() { }
        public void Destroy() { }

        private sealed class Router(MapServices services) : IRouter
        {
            /// <summary>
            /// RouteResult must be set before a solve, since a null one is returned as is through
            /// the null-forgiving operator.
            /// </summary>
            public Task<IRouteResult> SolveAsync(CancellationToken cancellationToken) => Task.FromResult(services.RouteResult!);
            public void StartSolve(bool retryOnError = false) { }
            public void CancelSolve() { }
            public void Clear() { }
            public event EventHandler<RouterEventArgs>? StateChanged { add { } remove { } }
            /// <summary>
            /// Router state throws, so any path that reads it fails the test.
            /// </summary>
            public IRouterState State => throw new NotSupportedException();
            public void Dispose() { }
        }
    }
}
