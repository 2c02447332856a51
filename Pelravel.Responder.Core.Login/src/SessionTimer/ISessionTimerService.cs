/*
 * Reports whether the session is still valid, including expiry soon, expiry and offline access
 * expiry, and signals each change.
 */
namespace Pelravel.Responder.Core.Login.SessionTimer;

public interface ISessionTimerService
{
    event EventHandler<SessionTimerStatus> SessionTimerStatusChanged;

    SessionTimerStatus CurrentStatus { get; }
}

public enum SessionTimerStatus
{
    Valid,
    ExpiringSoon,
    Expired,
    OfflineAccessExpired,
}
