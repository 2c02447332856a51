/*
 * Fetches basemap definitions from the UWM config client and exposes them as IBasemap objects.
 * LoadProvisioningAwareAsync fetches only when the UWM layers feature is enabled; otherwise the
 * list keeps whatever it already held, which starts out empty. GetBasemaps builds fresh Basemap
 * wrappers on every enumeration and flags which ones are supported.
 */
using Esri.ArcGISRuntime.Geometry;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Mapping.Services.Basemap;
using Pelravel.Responder.Core.Mapping.Services.Internal.Generated.UwmConfig;
using Pelravel.Responder.Core.Mapping.Services.Internal.Layers;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Basemap;

public class BasemapService(
	ILogger<BasemapService> logger,
	IFactory<IUwmConfigClient> clientFactory,
   IFeatureService featureService) : IBasemapService, ISessionAware
{
	private readonly ILogger<BasemapService> _logger = logger;
	private readonly IFactory<IUwmConfigClient> _clientFactory = clientFactory;
    private readonly IFeatureService _featureService = featureService;

    /// <summary>
    /// Replaced as a whole by each successful fetch; a failed fetch leaves the previous list in
    /// place.
    /// </summary>
    private ICollection<BasemapDto> _baseMaps = new List<BasemapDto>();

	/// <summary>
	/// Deferred projection, so each enumeration creates new Basemap instances from the current
	/// list.
	/// </summary>
	public IEnumerable<IBasemap> GetBasemaps() => _baseMaps.Select(CreateBasemap);
	public bool IsFeatureEnabled => _featureService.IsUwmLayersEnabled();

    private IBasemap CreateBasemap(BasemapDto dto) => new Responder.Core.Mapping.Services.Internal.Basemap.Basemap()
	{
		DisplayName = dto.Name,
		EsriId = dto.EsriId,
		ThumbnailUrl = dto.ThumbnailUrl,
		FullDto = dto,
		IsSupported = IsSupportedBasemap(dto)
	};

	private bool IsSupportedBasemap(BasemapDto dto)
    {
        // Supported when the basemap has an Esri id, or when at least one of its layers passes
        // MapLayersService.IsSupportedLayer.
        return IsEsriIdBasemap(dto) ||
               dto.Layers.Any(MapLayersService.IsSupportedLayer);
	}

    private bool IsEsriIdBasemap(BasemapDto basemapDto) => !string.IsNullOrEmpty(basemapDto.EsriId);


    public async Task LoadProvisioningAwareAsync(CancellationToken token)
	{
        if (!IsFeatureEnabled)
            return;
		await GetBasemapsAsync(token);
	}

	private async Task GetBasemapsAsync(CancellationToken token)
	{
        try
        {
            var client = _clientFactory.Create();
            var response = await client.BasemapsController_getByUserAsync(token);
            _baseMaps = response.Result!;
        }
        catch (Exception exception)
        {
            // Any exception, including a cancellation through the token, is logged here rather
            // than rethrown.
            _logger.LogError(exception, "Error getting basemaps");
        }
	}
}
