/*
 * Fetches the user's online layer definitions through a client created by a factory and wraps each
 * one in a `MapLayerOnline` flagged as supported or not. It then publishes the list and raises
 * `LayersLoaded`, which `MapLayersService` listens for. Loading is skipped entirely when the
 * feature flag is off. On that path the previous list stays and no event fires.
 */
using System.Collections.Immutable;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers;

public class OnlineMapLayerManager : IOnlineMapLayerManager, ISessionAware
{
    private readonly ILogger<OnlineMapLayerManager> _logger;
    private readonly IFactory<IUwmConfigClient> _layerClientFactory;
    private readonly IFeatureService _featureService;
    /// <summary>
    /// Guards only the swap of `_layers`. The fetch itself runs outside it.
    /// </summary>
    private readonly object _lock;
    private IReadOnlyCollection<IMapLayer> _layers;

    public OnlineMapLayerManager(ILogger<OnlineMapLayerManager> logger,
        IFeatureService featureService,
        IFactory<IUwmConfigClient> layerClientFactory)
    {
        _logger = logger;
        _featureService = featureService;
        _layerClientFactory = layerClientFactory;
        _lock = new object();
        _layers = ImmutableList<IMapLayer>.Empty;
    }

    public event EventHandler? LayersLoaded;

    public IReadOnlyCollection<IMapLayer>? Layers
    {
        get
        {
            lock (_lock)
            {
                return _layers;
            }
        }
    }

    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        if (!_featureService.IsUwmLayersEnabled()) return;

        // Any failure in the fetch, cancellation included, yields the shared empty list. Layers
        // already loaded then stay and `LayersLoaded` is not raised; with none loaded, the empty
        // list is published.
        var onlineLayers = await GetUwmLayers(token);
        if (ReferenceEquals(onlineLayers, ImmutableList<IMapLayer>.Empty) && Layers?.Count > 0) return;

        lock (_lock)
        {
            _layers = onlineLayers;
        }

        LayersLoaded?.Invoke(this, EventArgs.Empty);
    }

    public void Unload()
    {
        lock (_lock)
        {
            _layers = ImmutableList<IMapLayer>.Empty;
        }
    }

    private async Task<IReadOnlyCollection<IMapLayer>> GetUwmLayers(CancellationToken cancellationToken)
    {
        // A new client is created for each load.
        var mapLayerClient = _layerClientFactory.Create();

        try
        {
            var dtos = await mapLayerClient.LayersController_getByUserAsync(cancellationToken);
            // Every DTO is kept, including unsupported ones, so the map can still list and mark
            // layers it cannot show.
            return dtos.Result.Select(CreateMapLayer).ToList();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Exception loading online layers");
        }  

        return ImmutableList<IMapLayer>.Empty;
    }

    private static IMapLayer CreateMapLayer(LayerDto dto)
    {
        var isSupported = IsSupportedLayer(dto);
        return new MapLayerOnline(dto, isSupported);
    }

    /// <summary>
    /// The checks run in order and the first failing rule marks the layer unsupported. Example: a
    /// `WmtsLayerDto` with an active layer, no proxy and no authentication options passes every
    /// check and returns true.
    /// </summary>
    private static bool IsSupportedLayer(LayerDto layerSpec)
    {
        // Specifically excluded layers
        if (layerSpec is AccuWeatherLoopLayerDto or
            AccuWeatherRadarLayerDto or
            NwsLayerDto or
            WebMapLayerDto or
            WmsLayerDto)
            return false;

        if (layerSpec is WmtsLayerDto wmts && wmts.ActiveLayer is null) return false;
        // Applies to any layer that derives from `ProxableLayerDto`. Having any proxy set makes it
        // unsupported.
        if (layerSpec is ProxableLayerDto proxable && proxable.Proxy is not null) return false;
        if (layerSpec is AuthenticableLayerDto auth)
        {
            var authentication = auth.AuthenticationOptions;
            // Null authentication options count as no authentication. A layer is unsupported when
            // its authentication type is anything other than None, or when
            // `AuthenticateUsingCCAdminProxy` is set.
            if (authentication is not null)
            {
                if (authentication.AuthenticationType != AuthenticationOptionsAuthenticationType.None ||
                    authentication.AuthenticateUsingCCAdminProxy)
                    return false;
            }
        }

        return true;
    }
}
