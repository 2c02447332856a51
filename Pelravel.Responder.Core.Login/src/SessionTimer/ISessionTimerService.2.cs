namespace Pelravel.Responder.Core.Login.SessionTimer;

public enum SessionTimerStatus
{
    Valid,
    ExpiringSoon,
    Expired,
    OfflineAccessExpired
}

/// <summary>
/// This is a utility/convenience service that makes a pure estimation of how much time is remaining till session token expiry.
/// The binding event to listen to is SessionTimerStatusChanged.
/// In a future state, the expiry calculation would be done on the server and the count-down would be done in the UI.
/// This service will also dispatch a SessionTimerStatusChanged event when the Login state has changed. 
/// </summary>
public interface ISessionTimerService
{
    /// <summary>
    /// Raised when the timer status changes. 
    /// </summary>
    event EventHandler<SessionTimerStatus> SessionTimerStatusChanged;

    /// <summary>
    /// Returns the current session timer status
    /// Valid, ExpiringSoon, Expired, OfflineAccessExpired
    /// </summary>
    SessionTimerStatus CurrentStatus { get; }
}
