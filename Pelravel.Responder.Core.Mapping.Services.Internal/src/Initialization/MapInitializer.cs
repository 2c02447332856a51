/*
 * Configures the ArcGIS runtime for the session. StartupAsync initializes the runtime environment,
 * and the permission service's update event later pushes an API key taken from permissions.
 * LoadProvisioningAwareAsync reads the spec to fill in an API key and to apply the licence string.
 * The spec key is applied only when no key is set yet, so a key already taken from permissions
 * wins over the spec key.
 */
using Esri.ArcGISRuntime;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Agency.GisData;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Configuration.Services.Permissions;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.Mapping.Services.Internal.Initialization;

public class MapInitializer : IStartupAware, ISessionAware
{
    private readonly ILogger<MapInitializer> _logger;
    private readonly ISpecService _specService;
    private readonly IPermissionService _permissionService;

    public MapInitializer(ILogger<MapInitializer> logger, ISpecService specService, IPermissionService permissionService)
    {
        _logger = logger;
        _specService = specService;
        _permissionService = permissionService;
        // Subscribing here means every permission update after construction replaces the runtime
        // API key, including one set earlier from the spec.
        _permissionService.PermissionsUpdated += OnPermissionServiceOnPermissionsUpdated;
    }

    public Task StartupAsync()
    {
        ArcGISRuntimeEnvironment.Initialize();
        return Task.CompletedTask;
    }

    private void OnPermissionServiceOnPermissionsUpdated(object? s, EventArgs e)
    {
        UpdateApiKeyFromPermissions();
    }

    private void UpdateApiKeyFromPermissions()
    {
        IEsriSecrets? esriSecrets = _permissionService.EsriSecrets;
        string? apiKey = esriSecrets?.ApiKey;

        // A missing secrets object or key leaves the current runtime key untouched rather than
        // clearing it.
        if (apiKey is not null)
        {
            _logger.LogInformation("Initialising ArcGis API key from permissions, expiry {ApiKeyExpiry}", esriSecrets!.ApiKeyExpires);
            ArcGISRuntimeEnvironment.ApiKey = apiKey;
        }
    }

    public async Task LoadProvisioningAwareAsync(CancellationToken cancellationToken)
    {
        GisSpec? gisSpec = (await _specService.GetSpecAsync(cancellationToken)).Gis;
        if (string.IsNullOrEmpty(ArcGISRuntimeEnvironment.ApiKey))
        {
            string? esriApiKey = gisSpec?.EsriApiKey;
            if (esriApiKey is not null)
            {
                _logger.LogInformation("Initialising ArcGis API key from spec");
                ArcGISRuntimeEnvironment.ApiKey = esriApiKey;
            }
        }

        string? licenseString = gisSpec?.EsriLicenseString;
        if (licenseString is not null)
        {
            _logger.LogInformation("Initialising ArcGis license string from spec");
            ArcGISRuntimeEnvironment.SetLicense(licenseString);
        }
        else
        {
            // Without a licence string SetLicense is never called; the failure is only logged and
            // the method returns normally.
            _logger.LogError("Unable to initialize ArcGis license string: not found in spec");
        }
    }
}
