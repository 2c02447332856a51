/*
 * Service-level OIDC operations: sign-in takes only a browser type and a flag to force fresh
 * authentication instead of a prepared parameters object; token refresh and browser logout are
 * also offered, each cancellable.
 */
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Comms.Identity;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;

public interface IOidcClientService
{
    Task<IOidcLoginResult> AuthenticateAsync(
        BrowserType browserType,
        bool forceAuthentication,
        CancellationToken cancellationToken
    );

    Task<IOidcRefreshResult> RefreshTokensAsync(IUserTokens existingTokens, CancellationToken cancellationToken);

    Task LogoutAsync(BrowserType browserType, CancellationToken cancellationToken);
}
