/*
 * Contract for signing in and out, itself an identity source. Online sign-in takes a reason and a
 * browser type. Offline sign-in takes a PIN or bypasses it, alongside checks for whether offline
 * sign-in is available and for its lock state. Logout goes through a browser or stays local, and
 * tokens can also be invalidated or the service shut down.
 */
using Pelravel.Responder.Core.Login.Internal.Authentication.Oidc;
using Pelravel.Responder.Core.Login.Internal.Authentication.UserInfo;
using Pelravel.Responder.Core.Login.Login.Result;
using Pelravel.Responder.Core.Login.Logout;
using Pelravel.Responder.Core.Preferences.Models;
using Pelravel.Responder.Infrastructure.Identity.User;

using System.Security.Claims;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication
{
    public interface IAuthenticationService : IIdentitySource
    {
        Task<AuthenticationResult> AuthenticateOnlineAsync(OnlineAuthenticateType authenticateType, BrowserType browserType, CancellationToken cancellationToken);
        Task<AuthenticationResult> AuthenticateOfflineAsync(string pin);
        Task<AuthenticationResult> AuthenticateOfflineWithPinBypassAsync();
        Task<bool> IsOfflineAuthenticationAvailableAsync();
        Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync();

        Task InvalidateTokensAsync(CancellationToken cancellationToken);

        Task<LogoutResult> LogoutAsync(BrowserType browserType, CancellationToken cancellationToken);
        Task LocalLogoutOnlyAsync();
        Task ShutdownAsync();
    }

    /// <summary>
    /// Why an online sign-in is being requested.
    /// </summary>
    public enum OnlineAuthenticateType
    {
        Authenticate,
        Reauthenticate,
        ForgottenPin
    }
}
