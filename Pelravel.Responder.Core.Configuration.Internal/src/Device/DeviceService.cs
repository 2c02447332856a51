/*
 * Establishes one device ID per session and publishes it through an awaitable holder, the global
 * logging variables and the device repository. LoadIdentityAsync restores a saved ID. Otherwise
 * RequestDeviceSetupAsync either takes the host name for PIN logins or asks the server for an ID.
 * The server's status decides which ID is used, and failures are wrapped in DeviceSetupException.
 * UnloadIdentity clears the holder and the logging value so the next session can set them again.
 */
using Microsoft.Extensions.Logging;
using System.Net;
using Pelravel.Responder.Core.Configuration.Device;
using Pelravel.Responder.Core.GatewayClients.Generated.DeviceSetup;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.HostInfo;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Identity.User;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Configuration.Internal.Device;

public class DeviceService(
    ILogger<DeviceService> logger,
    IFactory<IDeviceSetupClient> clientFactory,
    IDeviceRepository repository,
    IAppInstallInfoService appInstallInfoService,
    IHostInfoService hostInfoService,
    IUserSessionService sessionService)
    : IDeviceService, ISessionAware
{
    private readonly ILogger<DeviceService> _logger = logger;
    private readonly IFactory<IDeviceSetupClient> _clientFactory = clientFactory;
    private readonly IDeviceRepository _repository = repository;
    private readonly IAppInstallInfoService _appInstallInfoService = appInstallInfoService;
    private readonly IHostInfoService _hostInfoService = hostInfoService;
    private readonly IUserSessionService _sessionService = sessionService;

    /// <summary>
    /// Single-assignment holder shared by every path; GetDeviceInfoAsync callers wait on it until
    /// Set is called.
    /// </summary>
    private readonly AwaitableItem<IDevice> _awaitableDevice = new();

    /// <summary>
    /// Reads the holder directly without waiting; use GetDeviceInfoAsync to wait for an ID.
    /// </summary>
    public IDevice DeviceInfo => _awaitableDevice.Value;

    public Task<IDevice> GetDeviceInfoAsync(CancellationToken cancellationToken = default)
        => _awaitableDevice.GetValueAsync(cancellationToken);


    public Task RequestDeviceSetupAsync(bool canSkip) =>
        _sessionService.RunInSessionAsync(token => RequestDeviceSetupAsync(canSkip, token), true);

    private async Task RequestDeviceSetupAsync(bool canSkip, CancellationToken cancellationToken)
    {
        // An ID that LoadIdentityAsync restored or an earlier call set takes priority, so no
        // server call is made and the stored ID is kept.
        if (_awaitableDevice.IsSet) return;

        //If canskip - PIN login response so skip
        //This will be the tablet outside app auth use case
        if (canSkip)
        {
            _logger.LogInformation("PIN login with no device id, setting device id to hostname");
            // The host name becomes the ID without contacting the server, and it is still saved so
            // LoadIdentityAsync restores it later.
            await SetAndSaveDeviceIdAsync(_hostInfoService.HostInfo.Hostname);
            return;
        }

        // Proposes the host name as the ID, sends the host description as the alias and identifies
        // the install.
        DeviceSetupRequest request = new()
        {
            AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
            DeviceAlias = _hostInfoService.HostInfo.Description,
            DeviceId = _hostInfoService.HostInfo.Hostname,
            DeviceType = DeviceSetupRequestDeviceType.Osm
        };

        using var scope = _logger.BeginScope("Setting up device ID from server");
        DeviceSetupResponse? response;
        try
        {
            response = await DeviceSetupClient.SetDeviceIdAsync(request, cancellationToken);
        }
        catch (ApiException<LoginErrorResponse> ex) when (ex.StatusCode == HttpStatusCode.Forbidden)
        {
            // Only a 403 carrying a LoginErrorResponse body reaches here; any other exception,
            // including other statuses of the same type, goes to the general handler below.
            _logger.LogEndOperationFailure(ex, "403 returned from device service");
            // The 403 body's non-archived agencies travel inside the exception to the caller.
            var allowedAgencies = AllowedAgencies(ex);
            throw new DeviceSetupException(ex.Message, allowedAgencies, ex);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to get device setup response");
            // Every other failure is wrapped with a null agency list, so callers only handle
            // DeviceSetupException.
            throw new DeviceSetupException(ex.Message, null, ex);
        }
        var deviceId = GetDeviceId(response);
        if (deviceId is null)
        {
            _logger.LogEndOperationFailure("Device setup failed - denied by server");
            throw new DeviceSetupException("Device setup failed - denied by server", null);
        }

        await SetAndSaveDeviceIdAsync(deviceId);
        _logger.LogEndOperationSuccess("Successfully saved new device ID");
    }

    private async Task SetAndSaveDeviceIdAsync(string deviceId)
    {
        // The in-memory ID is set before the save, so if PutAsync throws, the ID stays set in
        // memory and in logging but nothing is stored.
        SetDeviceId(deviceId);
        await _repository.PutAsync(new SavedDevice {Id = deviceId});
    }

    private void SetDeviceId(string deviceId)
    {
        // Pairs the ID with the current host info; updating the logging global makes later log
        // entries carry the ID.
        _awaitableDevice.Set(new Device() {Id = deviceId, HostInfo = _hostInfoService.HostInfo});
        GlobalLoggingVariables.DeviceId = deviceId;
    }

    private string? GetDeviceId(DeviceSetupResponse deviceSetupResponse) =>
        deviceSetupResponse.Status switch
        {
            DeviceSetupResponseStatus.Autogenerated => _hostInfoService.HostInfo.Hostname,
            DeviceSetupResponseStatus.Okay => deviceSetupResponse.DeviceId,
            _ => null
        };

    /// <summary>
    /// Each read creates a new client from the factory.
    /// </summary>
    private IDeviceSetupClient DeviceSetupClient => _clientFactory.Create();

    /// <summary>
    /// A null Archived counts as not archived; for example, agencies with Archived true, null and
    /// false keep the last two.
    /// </summary>
    private static List<IAgency> AllowedAgencies(ApiException<LoginErrorResponse> ex) =>
        ex.Result.AllowedAgencies.ToNonNull()
            .Where(x => !x.Archived.GetValueOrDefault())
            .Select(CreateAllowedAgency)
            .Cast<IAgency>()
            .ToList();

    /// <summary>
    /// A missing IsAccountActive value is treated as active.
    /// </summary>
    private static Agency CreateAllowedAgency(LoginAgency agency) =>
        new()
        {
            Id = agency.Id,
            Name = agency.Name,
            IsAccountActive = agency.IsAccountActive.GetValueOrDefault(true)
        };

    /// <summary>
    /// If nothing was saved, the holder stays unset and a later RequestDeviceSetupAsync performs
    /// setup; a restored ID is not written back.
    /// </summary>
    public async Task LoadIdentityAsync()
    {
        var existingDevice = await _repository.TryGetAsync();
        if (existingDevice is not null)
        {
            SetDeviceId(existingDevice.Id);
        }
    }

    public void UnloadIdentity()
    {
        _awaitableDevice.Reset();
        GlobalLoggingVariables.DeviceId = null;
    }
}
