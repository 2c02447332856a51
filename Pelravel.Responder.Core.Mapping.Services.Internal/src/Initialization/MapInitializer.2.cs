/*
 * Prepares the ArcGIS runtime. StartupAsync initialises the environment, and
 * LoadProvisioningAwareAsync then reads the agency spec and applies its Esri API key and licence
 * string. Each value falls back to the built-in default when the spec has no Gis section or leaves
 * that value null, and each choice is logged.
 */
using Microsoft.Extensions.Logging;
using Esri.ArcGISRuntime;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Initialization
{
    public class MapInitializer : IStartupAware, ISessionAware
    {
        private readonly ILogger<MapInitializer> _logger;
        private readonly ISpecService _specService;
        /// <summary>
        /// Fallback key, applied only when the spec provides none.
        /// </summary>
        private readonly string _defaultApiKey = "<ARCGIS_API_KEY>";
        private readonly string _defaultLicenseString = "<ARCGIS_LICENSE_STRING>";

        public MapInitializer(ILogger<MapInitializer> logger, ISpecService specService)
        {
            _logger = logger;
            _specService = specService;
        }

        public Task StartupAsync()
        {
            ArcGISRuntimeEnvironment.Initialize();
            return Task.CompletedTask;
        }

        public async Task LoadProvisioningAwareAsync(CancellationToken cancellationToken)
        {
            // Awaited first because both the key and the licence come from this spec. A cancelled
            // or failing fetch throws before either is set, so the previous key and licence stay
            // in place.
            var spec = await _specService.GetSpecAsync(cancellationToken);

            // The null-conditional sends a missing Gis section and a missing key down the same
            // fallback path.
            var apiKey = spec.Gis?.EsriApiKey;
            if (apiKey != null)
            {
                _logger.LogInformation("Initialising ArcGis API key from spec");
                ArcGISRuntimeEnvironment.ApiKey = apiKey;
            }
            else
            {
                _logger.LogInformation("Initialising ArcGis API key from default key - no key found in spec");
                ArcGISRuntimeEnvironment.ApiKey = _defaultApiKey;
            }

            var licenseString = spec.Gis?.EsriLicenseString;
            if (licenseString != null)
            {
                _logger.LogInformation("Initialising ArcGis license string from spec");
                ArcGISRuntimeEnvironment.SetLicense(licenseString);
            }
            else
            {
                _logger.LogInformation("Initialising ArcGis license string from default - no license found in spec");
                ArcGISRuntimeEnvironment.SetLicense(_defaultLicenseString);
            }
        }
    }
}
