namespace Pelravel.Responder.Infrastructure.Comms.Status;

/// <summary>
/// Enum representing the communication status.
/// </summary>
public enum CommsStatus
{
    /// <summary>
    /// Not logged in.
    /// </summary>
    NotLoggedIn,

    /// <summary>
    /// Status for a healthy connection.
    /// </summary>
    Connected,

    /// <summary>
    /// Status for connection issues.
    /// </summary>
    ConnectionFailing,

    /// <summary>
    /// Status for authentication issues.
    /// </summary>
    AuthenticationFailing
}
