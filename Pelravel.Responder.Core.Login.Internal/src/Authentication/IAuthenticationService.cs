/*
 * Declares the login module's authentication contract, which is also an identity source. It covers
 * online sign-in through a chosen browser for a given reason, offline sign-in with a PIN or with
 * the PIN skipped, whether offline sign-in is available, lock status, token invalidation, and
 * logout either through the browser or locally only.
 */
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Identity.User;

namespace Pelravel.Responder.Core.Login.Internal.Authentication;

public interface IAuthenticationService : IIdentitySource
{
    Task<AuthenticationResult> AuthenticateOnlineAsync(
        OnlineAuthenticateType authenticateType,
        BrowserType browserType,
        CancellationToken cancellationToken
    );

    Task<AuthenticationResult> AuthenticateOfflineAsync(string? pin);

    Task<AuthenticationResult> AuthenticOfflineWithPinBypassAsync();
    
    Task<bool> IsOfflineAuthenticationAvailableAsync();

    Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync();
    
    Task InvalidateTokensAsync(CancellationToken cancellationToken);
    
    Task<LogoutResult> LogoutAsync(BrowserType browserType, CancellationToken cancellationToken);

    Task LocalLogoutOnlyAsync();

    Task ShutdownAsync();
}
