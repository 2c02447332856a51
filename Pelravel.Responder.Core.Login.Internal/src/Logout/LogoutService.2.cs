/*
 * Logs the user out of the backend services in a fixed order: location policy, then a logout
 * request to the login gateway, then the login session, then authentication. The full path merges
 * the gateway result with the authentication result. The local-only path skips the gateway request
 * and uses a local authentication logout. SendLogoutRequestAsync builds the request from device,
 * install, application and permission data. It turns every exception into a failure result, so the
 * later logout steps always run.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Core.LocationServices.Policy;
using Pelravel.Responder.Core.Login.Internal.Authentication;
using Pelravel.Responder.Core.Login.Internal.Login;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.ApplicationInfo.Info;
using Pelravel.Responder.Infrastructure.Identity.Device;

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

    public async Task<LogoutResult> LogOutServicesAsync(
        BrowserType browserType,
        CancellationToken cancellationToken)
    {
        // Runs before the gateway request and before any local session state is cleared.
        await _locationPolicyService.SendLogoutAsync();

        // A failed request returns a failure result instead of throwing, so session and
        // authentication logout still run afterwards.
        var logoutResult = await SendLogoutRequestAsync(cancellationToken);
        await _sessionManager.LogOutSessionAsync();

        // The authentication logout is awaited inside the argument list, so it runs only after the
        // session logout finishes. LogoutResult.Prioritize then picks between the two results.
        return LogoutResult.Prioritize(
            await _authenticationService.LogoutAsync(browserType, cancellationToken),
            logoutResult);
    }

    /// <summary>
    /// Makes no network call, so no LogoutResult is produced. Authentication logout is the
    /// local-only variant.
    /// </summary>
    public async Task LogOutServicesLocalOnlyAsync()
    {
        await _locationPolicyService.SendLogoutAsync();
        await _sessionManager.LogOutSessionAsync();
        await _authenticationService.LocalLogoutOnlyAsync();
    }

    private async Task<LogoutResult> SendLogoutRequestAsync(
        CancellationToken cancellationToken)
    {
        try
        {
            // The request is built inside the try, so an exception while reading device, install
            // or permission data also becomes a failure result.
            var logoutRequest = new LogoutRequest
            {
                DeviceId = _deviceService.Device.Id,
                InterfaceName = GetStateLinkAuthenticationInterfaceName(),
                AppInstallId = _appInstallInfoService.AppInstallationInfo.AppInstallId,
                DeviceAlias = _deviceService.Device.Description,
                DeviceType = LogoutRequestDeviceType._2,
                SoftwareVersion = _applicationInfo.Version
            };
            // A cancelled token surfaces as an OperationCanceledException, which the catch below
            // also turns into a failure result instead of propagating it.
            await _loginClient.LogoutAsync(logoutRequest, cancellationToken);
            return LogoutResult.Success;
        }
        catch (Exception exp)
        {
            var result = LogoutResult.Failure(exp);
            
            // Failure classifies the exception. Unexpected errors are logged at error level, while
            // communication errors are logged only as information.
            if (result.IsUnexpectedError)
            {
                _logger.LogError(exp, "Unknown error while sending logout request");
            }
            else
            {
                _logger.LogInformation(exp, "Comms error while sending logout request");
            }
            return result;
        }
    }

    /// <summary>
    /// Returns null when no destination needs state link authentication. With the QueryPermissions
    /// implementation, this check prevents GetStateLinkAuthenticationInfo from throwing
    /// NotSupportedException.
    /// </summary>
    private string? GetStateLinkAuthenticationInterfaceName()
    {
        if (!_permissionService.QueryPermissions
                .HasAnyStateLinkAuthenticatedDestinations())
        {
            return null;
        }
        return _permissionService.QueryPermissions.GetStateLinkAuthenticationInfo()
            ?.InterfaceName;
    }
}
