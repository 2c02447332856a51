/*
 * Signs the current app user into the camera that ICameraDeviceService reports as active, and
 * first signs out any other officer. Login state is not stored here; it is read each time from the
 * active device's State.LoggedInOfficerId, and NotifyLoginEventAsync refreshes that state when the
 * camera reports a login change. LoginAsync calls LogoutAsync before sending its request. Both
 * methods log failures instead of throwing, so callers never get an exception from either.
 */
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Infrastructure.Comms.Http;
using System.Net;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraLoginService : ICameraLoginService
{
    /// <summary>
    /// Compared with the device's officer id so that a Guid.Empty id counts the same as no officer
    /// at all.
    /// </summary>
    private static readonly String s_emptyOfficerId = Guid.Empty.ToString();

    private readonly ILogger<CameraLoginService> _logger;
    private readonly ICameraContext _cameraContext;
    private readonly ICameraDeviceService _cameraDeviceService;

    public CameraLoginService(ICameraContext cameraContext, ICameraDeviceService cameraDeviceService)
    {
        _logger = cameraContext.LoggerFactory.CreateLogger<CameraLoginService>();
        _cameraContext = cameraContext;
        _cameraDeviceService = cameraDeviceService;
    }

    public String? LoggedInOfficerId => _cameraDeviceService.ActiveDevice?.State.LoggedInOfficerId;

    public Boolean IsAnyUserLoggedIn => !String.IsNullOrEmpty(LoggedInOfficerId) && LoggedInOfficerId != s_emptyOfficerId;

    /// <summary>
    /// Object.Equals also returns true when both ids are null.
    /// </summary>
    public Boolean IsCurrentUserLoggedIn => Object.Equals(LoggedInOfficerId, _cameraContext.IdentitySource.User.Id);

    /// <summary>
    /// Re-reads the active device's state so that LoggedInOfficerId, and the properties built on
    /// it, match the camera after a login change.
    /// </summary>
    internal async Task NotifyLoginEventAsync(CancellationToken cancellationToken) => await _cameraDeviceService.ActiveDevice.RefreshStateAsync(cancellationToken);

    public async Task LoginAsync(CancellationToken cancellationToken)
    {
        // Does nothing when the signed-in id already matches the current user, so repeated calls
        // send no requests.
        if (!IsCurrentUserLoggedIn)
        {
            try
            {
                // LogoutAsync catches its own errors, so the login request is still sent even if
                // signing the previous officer out failed.
                await LogoutAsync();

                _logger.LogInformation("Logging into Camera");

                var deviceId = _cameraDeviceService.ActiveDevice.Id;
                var request = new OfficerRequested
                {
                    Id = _cameraContext.IdentitySource.User.Id
                };
                var result = await _cameraContext.Client.OfficerLoginAsync(deviceId, request, cancellationToken);

                if (result.StatusCode.IsSuccess())
                {
                    _logger.LogInformation("Successfully logged into Camera");
                }
                else
                {
                    _logger.LogError("Error logging into the camera with code: {code}", result.StatusCode);
                }
            }
            catch (Infrastructure.Comms.GatewayResponse.ApiException exception) when (exception.StatusCode is HttpStatusCode.RedirectMethod)
            {
                // An ApiException with status RedirectMethod (303) counts as a successful login,
                // not an error.
                _logger.LogInformation("Successfully logged into Camera");
            }
            catch (Exception exception)
            {
                // Any other failure, including cancellation through cancellationToken, is only
                // logged.
                _logger.LogError(exception, "Error logging into the camera");
            }
        }
    }

    public async Task LogoutAsync()
    {
        try
        {
            // Nothing is sent when the device reports no officer, or only the Guid.Empty id.
            if (IsAnyUserLoggedIn)
            {
                _logger.LogInformation("Logging out of Camera");

                var deviceId = _cameraDeviceService.ActiveDevice.Id;
                // Logs out whichever officer the device currently reports, who may not be the
                // current app user.
                var request = new OfficerRequested
                {
                    Id = LoggedInOfficerId
                };
                // This call takes no cancellation token, so LoginAsync's token does not cover the
                // logout step.
                var result = await _cameraContext.Client.OfficerLogoutAsync(deviceId, request);

                if (result.StatusCode.IsSuccess())
                {
                    _logger.LogInformation("Successfully logged out of Camera");
                }
                else
                {
                    _logger.LogError("Error logging out of the camera with code: {code}", result.StatusCode);
                }
            }
        }
        catch (Infrastructure.Comms.GatewayResponse.ApiException exception) when (exception.StatusCode is HttpStatusCode.RedirectMethod)
        {
            // Same 303 handling as in LoginAsync.
            _logger.LogInformation("Successfully logged out of Camera");
        }
        catch (Exception exception)
        {
            _logger.LogError(exception, "Error logging out of the camera");
        }
    }
}
