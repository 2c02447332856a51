/*
 * Per-user PIN sign-in, keyed by user ID: it checks lock state and whether PIN login is available,
 * verifies a PIN, and resets the failed-attempt count or the PIN itself.
 */
using Pelravel.Responder.Core.Login.Login.Result;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Pin;

public interface IPinAuthenticationService
{
    Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync(string userId);
    
    Task ResetFailedPinAttemptsAsync(string userId);

    Task<bool> IsAuthenticationAvailableAsync(string userId);

    Task<AuthenticationResult> AuthenticateAsync(string userId, string pin);

    Task ResetPinAsync(string userId);
}
