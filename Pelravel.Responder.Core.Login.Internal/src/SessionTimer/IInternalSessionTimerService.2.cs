/*
 * Extends the public session timer with internal members: it records the last authentication time
 * and whether a refresh is available, and exposes session duration, expiry time and refresh
 * validity.
 */
namespace Pelravel.Responder.Core.Login.Internal.SessionTimer;

public interface IInternalSessionTimerService : Core.Login.SessionTimer.ISessionTimerService
{
    void UpdateAuthenticationTime(DateTimeOffset lastAuthTime, bool hasRefresh);
    
    TimeSpan SessionDuration { get; }

    DateTimeOffset SessionExpiryTime { get; }

    bool IsRefreshValid { get; }
}
