/*
 * Signs in to the camera gateway with the password from the connection request and stores the
 * returned token on the context's token source. The token is cleared before the call, and a failed
 * call throws without setting a new one, so a failed attempt leaves no old token behind. Unload
 * clears the token as well.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using System.Security.Authentication;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraAuthenticationService : ICameraAuthenticationService
{
    private readonly ICameraContext _cameraContext;
    private readonly ILogger _logger;

    public CameraAuthenticationService(ICameraContext cameraContext)
    {
        _cameraContext = cameraContext;
        _logger = _cameraContext.LoggerFactory.CreateLogger<CameraAuthenticationService>();
    }

    public async Task AuthenticateAsync(CameraConnectionRequest connectionRequest, CancellationToken cancellationToken)
    {
        var password = connectionRequest.GetPassword();

        // An empty or null password returns at once without touching the token source, so any
        // earlier token stays in place.
        if (string.IsNullOrEmpty(password))
        {
            return;
        }

        _logger.LogInformation("Authenticating camera");

        _cameraContext.TokenSource.AuthToken = null;

        var authResponse = await _cameraContext.Client.AuthenticateAsync(new AuthTokenRequest { Password = password }, cancellationToken);
        if (!IsSuccessStatusCode(authResponse.StatusCode))
        {
            _logger.LogError("Failed to authenticate camera");
            throw new AuthenticationException("Failed to authenticate camera");
        }

        _cameraContext.TokenSource.AuthToken = authResponse.Result.Token;

        _logger.LogInformation("Successfully authenticated camera");
    }

    internal void Unload()
    {
        _cameraContext.TokenSource.AuthToken = null;
    }

    private static bool IsSuccessStatusCode(int statusCode)
    {
        // Any 2xx code counts as success. For example, 204 passes and 401 throws
        // AuthenticationException.
        return statusCode is >= 200 and <= 299;
    }
}
