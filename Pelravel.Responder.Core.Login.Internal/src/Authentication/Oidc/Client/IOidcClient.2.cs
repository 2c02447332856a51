/*
 * Low-level OIDC client: it runs interactive sign-in from prepared parameters, exchanges existing
 * user tokens for refreshed ones, and logs out through the given browser type; every call takes a
 * cancellation token.
 */
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc.Client;

public interface IOidcClient
{
    Task<IOidcLoginResult> AuthenticateAsync(
        IOidcAuthenticationParameters parameters,
        CancellationToken cancellationToken
    );

    Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken);

    Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken);
}
