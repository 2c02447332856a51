namespace Pelravel.Responder.Infrastructure.Comms.WebSocket;

/// <summary>
/// Represents the client web socket states.
/// </summary>
public enum ClientWebSocketState
{
    /// <summary>
    /// Disconnected.
    /// </summary>
    Disconnected,

    /// <summary>
    /// Connecting.
    /// </summary>
    Connecting,

    /// <summary>
    /// Connected.
    /// </summary>
    Connected,

    /// <summary>
    /// Disconnecting.
    /// </summary>
    Disconnecting
}
