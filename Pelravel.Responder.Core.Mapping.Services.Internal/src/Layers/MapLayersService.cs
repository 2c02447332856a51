/*
 * Keeps the signed-in user's map layers, fetched from the UwmConfig client, and marks each one as
 * displayable or not. A load runs in two ways: directly through LoadProvisioningAwareAsync, or in
 * the background through RequestLayersRefresh. The comms status handler also calls
 * RequestLayersRefresh when the link comes online and no layers are held yet. Each load moves
 * State to Loading and then Loaded, raising StateChanged on each real change, and swaps in a whole
 * new Layers list. UnloadIdentity clears the list, so the next Online event fetches again.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Mapping.Services.Layers;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Internal.Models;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.Collections.Immutable;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Layers
{
    public class MapLayersService : IMapLayersService, ISessionAware
    {
        private readonly ILogger<MapLayersService> _logger;
        private readonly IFactory<IUwmConfigClient> _layerClientFactory;
        private readonly IUserSessionService _sessionService;
        private readonly IFeatureService _featureService;
        private readonly ICommsStatusManager _commsStatusManager;

        /// <summary>
        /// Replaced as a whole rather than changed in place, so a reader never sees a half-built
        /// list. It starts as an empty immutable list and is reset to one.
        /// </summary>
        public IReadOnlyCollection<IMapLayer> Layers { get; private set; }

        private MapLayersServiceState _state;
        public MapLayersServiceState State
        {
            get
            {
                lock (_lock)
                {
                    return _state;
                }
            }
            set
            {
                var notifyStateChange = false;
                lock (_lock)
                {
                    // Only a real change is stored and announced, so setting Loaded twice raises
                    // StateChanged once.
                    notifyStateChange = _state != value;
                    if (notifyStateChange)
                    {
                        _state = value;
                    }
                }
                // The event is raised after the lock is released, so handlers never run while it
                // is held.
                if (notifyStateChange)
                {
                    StateChanged?.Invoke(this, value);
                }
            }
        }
        public event EventHandler<MapLayersServiceState>? StateChanged;

        private object _lock = new();

        public MapLayersService(
            ILogger<MapLayersService> logger,
            IFactory<IUwmConfigClient> layerClientFactory,
            IUserSessionService sessionService,
            IFeatureService featureService,
            ICommsStatusManager commsStatusManager)
        {
            _logger = logger;
            _layerClientFactory = layerClientFactory;
            _sessionService = sessionService;
            _featureService = featureService;
            _commsStatusManager = commsStatusManager;
            _commsStatusManager.StatusChanged += CommsStatusManagerOnStatusChanged;

            Layers = ImmutableList<IMapLayer>.Empty;
            _state = MapLayersServiceState.Uninitialised;
        }

        private void CommsStatusManagerOnStatusChanged(object? sender, CommsStatusChange e)
        {
            // Refreshes only while the list is empty, so reconnecting after layers were loaded
            // does not fetch again. If no load has ever succeeded, the list is still empty and the
            // fetch is retried on the next Online event.
            if (e.NewStatus == CommsStatus.Online && !Layers.Any())
            {
                RequestLayersRefresh();
            }
        }

        public async Task LoadProvisioningAwareAsync(CancellationToken token) => await GetLayersAsync(token);

        /// <summary>
        /// Does not wait; the session service runs GetLayersAsync and supplies its cancellation
        /// token.
        /// </summary>
        public void RequestLayersRefresh() => _sessionService.FireAndForgetInSession(GetLayersAsync, true);

        private async Task GetLayersAsync(CancellationToken cancellationToken)
        {
            // With the feature off nothing loads and State is left as it was, Uninitialised on
            // first use.
            if (!_featureService.IsUwmLayersEnabled())
            {
                return;
            }

            var client = _layerClientFactory.Create();

            try
            {
                State = MapLayersServiceState.Loading;
                var dtos = (await client.LayersController_getByUserAsync(cancellationToken)).Result;
                // ToList materialises the list, so the support checks run once here rather than on
                // every enumeration.
                Layers = dtos.Select(CreateMapLayer).ToList();
                State = MapLayersServiceState.Loaded;
            }
            catch (Exception ex)
            {
                // A failed load still ends in Loaded, so State never stays at Loading. Layers
                // keeps whatever it held before, which is empty if nothing has loaded yet.
                State = MapLayersServiceState.Loaded;
                _logger.LogError(ex, "Caught exception refreshing layers");
            }
        }

        private IMapLayer CreateMapLayer(LayerDto dto)
        {
            var isSupported = IsSupportedLayer(dto);
            return new MapLayer(dto, isSupported);
        }

        /// <summary>
        /// The checks run in order and the first match rejects; any type they do not catch is
        /// accepted. For example, a WMTS layer passes every check if it has an ActiveLayer, no
        /// proxy, authentication type None and does not use the admin proxy.
        /// </summary>
        public static bool IsSupportedLayer(LayerDto layerSpec)
        {
            //Sanity check. The server should not return Proxable NWS, AccuWeatherLoop or AccuWeatherRadar layers
            if (layerSpec is AccuWeatherLoopLayerDto or 
                AccuWeatherRadarLayerDto or 
                NwsLayerDto or 
                WebMapLayerDto or 
                WmsLayerDto)
            {
                return false;
            }

            //For WMTS layers, we need to check if the ActiveLayer is populated. If its not, skip this layer
            if (layerSpec is WmtsLayerDto wmtsLayer && wmtsLayer.ActiveLayer == null)
            {
                return false;
            }

            //If the layer is proxable and its configured to use a proxy, skip this layer.
            //If we don't support the proxy, we cannot show the layer to the user. 
            if (layerSpec is ProxableLayerDto { Proxy: not null })
            {
                return false;
            }

            // Applies only when AuthenticationOptions is present; an authenticable layer with null
            // options falls through as supported.
            if (layerSpec is AuthenticableLayerDto { AuthenticationOptions: { } authenticationOptions })
            {
                //Skip authenticable layers without a simple authentication type. 
                if (authenticationOptions.AuthenticationType != AuthenticationOptionsAuthenticationType.None ||
                    //Skip layers that should be authenticated through the CC Admin Proxy.
                    authenticationOptions.AuthenticateUsingCCAdminProxy)
                {                    
                    return false;
                }
            }

            // Missing support for these layer specification types
            // * AMetadata - Unknown. Spec allows for generic metadata not tied to a known implementation
            // * EsriRtLayer - Realtime layer. Consider if we want to add support. Not currently enabled in .NET core. Test and implement support if important for CCM
            // * KmlLayer - Content not accessible. Download and test out
            // * ServiceLayer - What is this? Looks to be an undocumented undefined application layer
            // * ThreatMultiImage - Not available in Esri
            // * ThreatSingleImage - Not available in Esri
            // * TileLookupLayer - Content not accessible. Evaluate alternative sources
            // * VideoLayer - Content not accessible. Maybe Clearspan API could work. Needs a proof of concept
            // * XYZTileLayer - Spec changed, last time I understand appropriately is supported in older SDKs. Would need to update this implementation with the correct spec sections
            // ** EsriTilesetLayer - Inherits from XYZTileLayer. Either needs updating to the new spec or confirming this type is in fact now deprecated and can be removed everywhere
            return true;
        }

        /// <summary>
        /// Accepts only the Invalid and EsriImagery types; every other basemap type returns false.
        /// </summary>
        public static bool IsSupportedLayer(BasemapLayer dtoLayer)
        {
            // Not supported basemap layer types
            // * EsriVectorBasemapStyle - Requires further introspection.
            // * OpenStreetMap - Not in use.
            // * BingMap - Ignore for now.
            return dtoLayer.Type is
                BasemapLayerType.Invalid or
                BasemapLayerType.EsriImagery;
        }

        /// <summary>
        /// Clears the layers without touching State, so State may still read Loaded after sign-out.
        /// </summary>
        public void UnloadIdentity()
        {
            Layers = ImmutableList<IMapLayer>.Empty;
        }
    }
}
