/*
 * Keeps one combined, read-only list of map layers: the online layers first, then the layers of
 * the currently loaded offline map. The list is rebuilt from both managers whenever either one
 * reports a load. Each rebuild replaces the whole immutable list, so a list a caller already holds
 * never changes under it.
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
    /// <summary>
    /// Guards only the swap and read of `_layers`. The managers' own collections are read inside it
    /// during a rebuild.
    /// </summary>
    private readonly Lock _lock = new Lock();
    private ImmutableList<IMapLayer> _layers;

    public MapLayersService(ILogger<MapLayersService> logger, IOnlineMapLayerManager onlineMapLayerManager,
        IOfflineMapManager offlineMapManager)
    {
        _logger = logger;
        _onlineMapLayerManager = onlineMapLayerManager;
        _offlineMapManager = offlineMapManager;

        _offlineMapManager.MapLoaded += OfflineMapManagerOnMapLoaded;
        _onlineMapLayerManager.LayersLoaded += OnlineMapLayerManagerOnLayersLoaded;

        _layers = [];
    }

    public event EventHandler? LayersUpdated;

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
