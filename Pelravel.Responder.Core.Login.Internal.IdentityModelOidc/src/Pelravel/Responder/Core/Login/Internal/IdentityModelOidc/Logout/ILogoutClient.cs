/*
 * Contract for ending the identity provider session through a given browser, cancellable by token.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Browser;

namespace Pelravel.Responder.Core.Login.Internal.IdentityModelOidc.Logout;

public interface ILogoutClient
{
    Task LogoutAsync(IOidcBrowser browser, CancellationToken cancellationToken);
}
