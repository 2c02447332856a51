/*
 * Per-user PIN sign-in contract that checks availability and lock state, attempts a PIN, and
 * resets either the failed attempts or the PIN itself.
 */
using Pelravel.Responder.Core.Login.Login.Result;

using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Authentication.Pin
{
    public interface IPinAuthenticationService
    {
        Task<AuthenticationLockInfo> GetAuthenticationLockInfoAsync(string userId);
        Task ResetFailedPinAttemptsAsync(string userId);
        Task<bool> IsAuthenticationAvailableAsync(string userId);
        Task<AuthenticationResult> AuthenticateAsync(string userId, string pin);
        Task ResetPinAsync(string userId);
    }
}
