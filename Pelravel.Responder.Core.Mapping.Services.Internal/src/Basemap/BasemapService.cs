/*
 * Holds the agency's online basemap list for the session. LoadProvisioningAwareAsync fetches it
 * through a newly created config client when the layers feature is on. GetBasemaps wraps each
 * record in an OnlineBasemap flagged by whether the app can display it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;

public class BasemapService : IBasemapService, ISessionAware
{
    private readonly ILogger<BasemapService> _logger;
    private readonly IFactory<IUwmConfigClient> _clientFactory;
    private readonly IFeatureService _featureService;
    /// <summary>
    /// Starts empty and keeps its last value when loading is skipped or fails.
    /// </summary>
    private ICollection<BasemapDto> _baseMaps = new List<BasemapDto>();

    public BasemapService(ILogger<BasemapService> logger, IFactory<IUwmConfigClient> clientFactory, IFeatureService featureService)
    {
        _logger = logger;
        _clientFactory = clientFactory;
        _featureService = featureService;
    }

    public IEnumerable<IBasemap> GetBasemaps()
    {
        // The projection is lazy, so each enumeration builds new basemap objects from the current
        // list.
        return _baseMaps.Select(CreateBasemap);
    }

    public bool IsFeatureEnabled => _featureService.IsUwmLayersEnabled();

    private IBasemap CreateBasemap(BasemapDto dto)
    {
        bool isSupported = IsSupportedBasemap(dto);

        return new OnlineBasemap(dto, isSupported);
    }

    private bool IsSupportedBasemap(BasemapDto dto)
    {
        // A basemap with an EsriId counts as supported regardless of its layers; otherwise a
        // single TileServer or Xyz layer is enough.
        if (IsEsriIdBasemap(dto))
        {
            return true;
        }

        return dto.Layers.Any(IsSupportedLayer);
    }

    private bool IsEsriIdBasemap(BasemapDto basemapDto)
    {
        return !string.IsNullOrEmpty(basemapDto.EsriId);
    }

    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        if (IsFeatureEnabled)
        {
            await GetBasemapsAsync(token);
        }
    }

    private async Task GetBasemapsAsync(CancellationToken token)
    {
        try
        {
            _baseMaps = (await _clientFactory.Create().BasemapsController_getByUserAsync(token)).Result;
        }
        catch (Exception e)
        {
            // Errors are logged rather than rethrown, so session loading continues with the
            // previous list.
            _logger.LogError(e, "Error getting basemaps");
        }
    }

    public static bool IsSupportedLayer(BasemapLayer dtoLayer)
    {
        return dtoLayer.Type switch
        {
            BasemapLayerType.TileServer => true,
            BasemapLayerType.Xyz => true,
            _ => false
        };
    }
}
