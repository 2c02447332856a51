/*
 * Declares one cancellable authentication step taking a connection request.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraAuthenticationService
{
    Task AuthenticateAsync(CameraConnectionRequest connectionRequest, CancellationToken cancellationToken);
}
