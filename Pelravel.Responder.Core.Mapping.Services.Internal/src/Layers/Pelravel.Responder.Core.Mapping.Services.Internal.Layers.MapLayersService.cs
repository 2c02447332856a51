/*
 * Keeps one combined, read-only list of map layers: the online layers first, then the layers of
 * the currently loaded offline map. The list is rebuilt from both managers whenever either one
 * reports a load. Each rebuild replaces the whole immutable list, so a list a caller already holds
 * never changes under it. A rebuild leaves State at Initialized; a requested refresh reloads the
 * online layers in the session, Updating meanwhile.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Offline;
using Pelravel.Responder.Infrastructure.Identity.Session;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers;

public class MapLayersService : IMapLayersService, ISessionAware
{
    private readonly ILogger<MapLayersService> _logger;
    private readonly IOnlineMapLayerManager _onlineMapLayerManager;
    private readonly IOfflineMapManager _offlineMapManager;
    private readonly IUserSessionService _sessionService;
    /// <summary>
    /// Guards only the swap and read of `_layers`. The managers' own collections are read inside it
    /// during a rebuild.
    /// </summary>
    private readonly Lock _lock = new Lock();
    private ImmutableList<IMapLayer> _layers;
    private MapLayersServiceState _state;

    public MapLayersService(ILogger<MapLayersService> logger, IOnlineMapLayerManager onlineMapLayerManager,
        IOfflineMapManager offlineMapManager, IUserSessionService sessionService)
    {
        _logger = logger;
        _onlineMapLayerManager = onlineMapLayerManager;
        _offlineMapManager = offlineMapManager;
        _sessionService = sessionService;

        _offlineMapManager.MapLoaded += OfflineMapManagerOnMapLoaded;
        _onlineMapLayerManager.LayersLoaded += OnlineMapLayerManagerOnLayersLoaded;

        _layers = [];
    }

    public event EventHandler? LayersUpdated;

    public event EventHandler<MapLayersServiceState>? StateChanged;

    public MapLayersServiceState State
    {
        get
        {
            using (_lock.EnterScope())
            {
                return _state;
            }
        }
        private set
        {
            bool changed;
            using (_lock.EnterScope())
            {
                changed = _state != value;
                _state = value;
            }

            // Raised after the lock is released, and only on a real change.
            if (changed)
                StateChanged?.Invoke(this, value);
        }
    }

    /// <summary>
    /// Does not wait: the session runs the reload, and the rebuild that follows it ends in
    /// Initialized.
    /// </summary>
    public void RequestLayersRefresh() => _sessionService.FireAndForgetInSession(RefreshOnlineLayersAsync, true);

    private async Task RefreshOnlineLayersAsync(CancellationToken token)
    {
        State = MapLayersServiceState.Updating;
        await _onlineMapLayerManager.LoadProvisioningAwareAsync(token);
        State = MapLayersServiceState.Initialized;
    }

    public IReadOnlyCollection<IMapLayer> Layers
    {
        get
        {
            using (_lock.EnterScope())
            {
                return _layers;
            }
        }
    }

    /// <summary>
    /// Rebuilds from scratch rather than merging, so layers that disappear from either source drop
    /// out. A null collection from either manager adds nothing.
    /// </summary>
    private void RefreshLayers()
    {
        using (_lock.EnterScope())
        {
            var layers = new List<IMapLayer>();

            if (_onlineMapLayerManager.Layers != null)
                layers.AddRange(_onlineMapLayerManager.Layers);

            if (_offlineMapManager.LoadedMap?.Layers != null)
                layers.AddRange(_offlineMapManager.LoadedMap.Layers);

            _layers = layers.ToImmutableList();
        }

        // Raised after the lock is released, so handlers that read `Layers` do not run while it is
        // held.
        LayersUpdated?.Invoke(this, EventArgs.Empty);
        State = MapLayersServiceState.Initialized;
    }

    public void UnloadIdentity()
    {
        using (_lock.EnterScope())
        {
            // Clears the list without raising `LayersUpdated`. Readers see the empty list on their
            // next read of `Layers`.
            _layers = ImmutableList<IMapLayer>.Empty;
        }
    }

    private void OnlineMapLayerManagerOnLayersLoaded(object? sender, EventArgs e)
    {
        RefreshLayers();
    }

    private void OfflineMapManagerOnMapLoaded(object? sender, EventArgs e)
    {
        RefreshLayers();
    }
}
