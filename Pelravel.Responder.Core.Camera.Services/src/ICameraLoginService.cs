/*
 * Declares a cancellable login and a logout without a token.
 */
namespace Pelravel.Responder.Core.Camera.Services;

public interface ICameraLoginService
{
    Task LoginAsync(CancellationToken cancellationToken);
    Task LogoutAsync();
}
