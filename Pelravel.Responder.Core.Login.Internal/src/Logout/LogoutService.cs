/*
 * Logs a user out in a fixed order: location tracking is told first, then the gateway gets a
 * logout request describing this device and app install, then the session is closed and finally
 * the sign-in provider logs out. The gateway step never throws; its failure becomes a result that
 * is combined with the provider's result. A local-only path runs the same steps but skips the
 * gateway request. The interface name sent to the gateway comes from the query permissions' state
 * link authenticated interface, if there is one.
 */
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.Login.Internal.Authentication;
using Pelravel.Responder.Core.Login.Internal.Login;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Login.Internal.Logout;

public class LogoutService : ILogoutService
{
    private readonly ILogger<LogoutService> _logger;
    private readonly IPermissionService _permissionService;
    private readonly IAuthenticationService _authenticationService;
    private readonly ILoginSessionManager _sessionManager;
    private readonly ILocationPolicyService _locationPolicyService;
    private readonly IDeviceService _deviceService;
    private readonly IAppInstallInfoService _appInstallInfoService;
    private readonly IApplicationInfo _applicationInfo;
    private readonly ILoginClient _loginClient;

    public LogoutService(
        ILogger<LogoutService> logger,
        IPermissionService permissionService,
        IAuthenticationService authenticationService,
        ILoginSessionManager sessionManager,
        ILocationPolicyService locationPolicyService,
        IDeviceService deviceService,
        IAppInstallInfoService appInstallInfoService,
        IApplicationInfo applicationInfo,
        ILoginClient loginClient)
    {
        _logger = logger;
        _permissionService = permissionService;
        _authenticationService = authenticationService;
        _sessionManager = sessionManager;
        _locationPolicyService = locationPolicyService;
        _deviceService = deviceService;
        _appInstallInfoService = appInstallInfoService;
        _applicationInfo = applicationInfo;
        _loginClient = loginClient;
    }

    public async Task<Core.Login.Logout.LogoutResult> LogOutServicesAsync(BrowserType browserType, CancellationToken cancellationToken)
    {
        await _locationPolicyService.SendLogoutAsync();

        // Gateway failures are caught inside, so the session and sign-in logouts below still run
        // even when the network call fails or is cancelled.
        var logoutResult = await SendLogoutRequestAsync(cancellationToken);

        await _sessionManager.LogOutSessionAsync();

        // The provider's result is passed first and the gateway's second to Prioritize, which
        // yields the single returned result.
        return Core.Login.Logout.LogoutResult.Prioritize(await _authenticationService.LogoutAsync(browserType, cancellationToken), logoutResult);
    }

    /// <summary>
    /// Runs without any call to the login client and returns no result.
    /// </summary>
    public async Task LogOutServicesLocalOnlyAsync()
    {
        await _locationPolicyService.SendLogoutAsync();

        await _sessionManager.LogOutSessionAsync();

        await _authenticationService.LocalLogoutOnlyAsync();
    }

    private async Task<Core.Login.Logout.LogoutResult> SendLogoutRequestAsync(CancellationToken cancellationToken)
    {
        try
        {
            var logoutRequest = new LogoutRequest
            {
                DeviceId = _deviceService.DeviceInfo.Id,
                InterfaceName = GetInterfaceName(),
                AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
                DeviceAlias = _deviceService.DeviceInfo.HostInfo.Description,
                DeviceType = LogoutRequestDeviceType.Navigator,
                SoftwareVersion = _applicationInfo.Version
            };

            await _loginClient.LogoutAsync(logoutRequest, cancellationToken);

            return Core.Login.Logout.LogoutResult.Success;
        }
        catch (Exception e)
        {
            var result = Core.Login.Logout.LogoutResult.Failure(e);
            if (result.IsUnexpectedError)
            {
                _logger.LogError(e, "Unknown error while sending logout request");
            }
            else
            {
                _logger.LogInformation(e, "Comms error while sending logout request");
            }

            return result;
        }
    }

    /// <summary>
    /// Checks for an authenticated destination first, because GetStateLinkAuthenticationInfo throws
    /// NotSupportedException when there is none; without one the request carries a null interface
    /// name.
    /// </summary>
    private string? GetInterfaceName()
    {
        return _permissionService.QueryPermissions.HasAnyStateLinkAuthenticatedDestinations()
            ? _permissionService.QueryPermissions.GetStateLinkAuthenticationInfo()?.InterfaceName
            : null;
    }
}
