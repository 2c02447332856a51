/*
 * A message handler that adds the stored camera token as the Authorization header on outgoing
 * requests whenever a token is present. It tells the token source when the gateway answers 401
 * Unauthorized.
 */
using System.Net;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraAuthorizationHttpHandler : DelegatingHandler
{
    private readonly ILogger<CameraAuthorizationHttpHandler> _logger;
    private readonly ICameraTokenSource _cameraTokenSource;

    public CameraAuthorizationHttpHandler(
        ILogger<CameraAuthorizationHttpHandler> logger,
        ICameraTokenSource cameraTokenSource)
    {
        _logger = logger;
        _cameraTokenSource = cameraTokenSource;
    }

    protected override async Task<HttpResponseMessage> SendAsync(
        HttpRequestMessage request,
        CancellationToken cancellationToken)
    {
        if (_cameraTokenSource.HasToken)
        {
            // TryAddWithoutValidation puts the token in exactly as stored, with no scheme prefix
            // added here and no header format check.
            request.Headers.TryAddWithoutValidation("Authorization", _cameraTokenSource.AuthToken);
            var response = await base.SendAsync(request, cancellationToken);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                _logger.LogWarning("Received Unauthorized response from camera.");
                // The 401 response is still returned to the caller, and the request is not retried
                // here.
                _cameraTokenSource.NotifyTokenExpired();
            }

            return response;
        }

        return await base.SendAsync(request, cancellationToken);
    }
}
