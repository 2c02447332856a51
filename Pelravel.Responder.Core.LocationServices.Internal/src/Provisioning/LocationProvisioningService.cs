using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.LocationServices.Provisioning;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.LocationServices.Service;

namespace Pelravel.Responder.Core.LocationServices.Internal.Provisioning;

/// <summary>
/// Service used to accept provisioning changes with regard to position source.
/// </summary>
public class LocationProvisioningService : ILocationProvisioningService, ISessionAware
{
    private readonly ILogger<LocationProvisioningService> _logger;
    private readonly ILocationService _locationService;
    private readonly INmeaLocationSource _nmeaLocationSource;
    private readonly ISpecService _specService;

    /// <summary>
    /// Instantiates a new copy of the location provisioning service
    /// </summary>
    /// <param name="logger">Logger to use for location provisioning</param>
    /// <param name="locationService">Location service to adjust provisioning setting</param>
    /// <param name="nmeaLocationSource">Nmea location source to configure with correct listen port</param>
    /// <param name="specService">Spec service which will provide which position source to use</param>
    public LocationProvisioningService(
        ILogger<LocationProvisioningService> logger,
        ILocationService locationService,
        INmeaLocationSource nmeaLocationSource,
        ISpecService specService)
    {
        _logger = logger;
        _locationService = locationService;
        _nmeaLocationSource = nmeaLocationSource;
        _specService = specService;
    }

    /// <inheritdoc />
    public LocationSourceType ProvisionedSourceType { get; private set; }

    /// <summary>
    /// Loads location services based on location provisioning settings in available cached spec
    /// </summary>
    /// <remarks>
    /// If an external GPS configuration exists in the available spec, <see cref="ILocationService.SetSourceAsync"/>
    /// will be called with a <see cref="LocationSourceType"/> of <see cref="LocationSourceType.IotNmea"/>
    /// with <see cref="INmeaLocationSource.ListenPort"/> set to the value from the provisioning data. Otherwise,
    /// <see cref="LocationSourceType.Os"/> will be used for <see cref="ILocationService.SetSourceAsync"/>.
    /// </remarks>
    /// <param name="token">A cancellation token to cancel</param>
    public async Task LoadProvisioningAwareAsync(CancellationToken token)
    {
        var spec = _specService.AvailableSpec;

        if (spec.Gis.ExternalGps is not null)
        {
            var listenPort = spec.Gis.ExternalGps.ListenPort;
            _logger.LogInformation(
                "Spec contains external GPS with port {listenPort}. Setting location source to IotNmea.", listenPort);
            _nmeaLocationSource.ListenPort = listenPort;
            ProvisionedSourceType = LocationSourceType.IotNmea;
            await _locationService.SetSourceAsync(LocationSourceType.IotNmea);
        }
        else
        {
            _logger.LogInformation("Setting location source to Os.");
            ProvisionedSourceType = LocationSourceType.Os;
            await _locationService.SetSourceAsync(LocationSourceType.Os);
        }
    }

    /// <inheritdoc cref="ISessionAware.SessionEnded" />
    public void SessionEnded()
    {
        _locationService.ClearSource();
    }
}
