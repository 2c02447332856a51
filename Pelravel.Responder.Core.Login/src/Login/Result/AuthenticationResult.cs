/*
 * Mutable record of one authentication attempt: its outcome, lock details, error kind and message,
 * and the time it happened.
 */
namespace Pelravel.Responder.Core.Login.Login.Result;

public class AuthenticationResult
{
    public bool Success { get; set; }
    public bool Cancelled { get; set; }
    public bool UserUpdated { get; set; }
    public AuthenticationLockInfo? LockInfo { get; set; }
    public LoginErrorType ErrorType { get; set; }
    public string? ErrorMessage { get; set; }
    public DateTimeOffset? AuthenticationTime { get; set; }
}
