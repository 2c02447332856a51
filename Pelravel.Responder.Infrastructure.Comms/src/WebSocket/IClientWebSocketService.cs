using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;

namespace Pelravel.Responder.Infrastructure.Comms.WebSocket;

/// <summary>
/// Represents the client web socket service.
/// Provides representation of the client web socket state and sends requests taking care of state synchronization.
/// If all the retries fail, the send operation throws an exception.
/// </summary>
public interface IClientWebSocketService : IClientWebSocketStateService
{
    /// <summary>
    /// Sends a request over the web socket to the server.
    /// May wait for connection on exponential backoff.
    /// May throw after exhausting all the retries.
    /// Returns once the response is received or after rebooting the connection and sending the request again.
    /// </summary>
    Task SendRequestAsync(ClientWebSocketRequest request, CancellationToken cancellationToken);

    /// <summary>
    /// Reconnects the web socket ASAP.
    /// </summary>
    Task ReconnectAsync();

    /// <summary>
    /// Reconnects the web socket using a backoff strategy.
    /// </summary>
    Task ReconnectWithBackOffAsync();

    /// <summary>
    /// Resets the backoff strategy so that future attempts connect quickly again.
    /// </summary>
    void ResetBackOff();
}

/// <summary>
/// Represents the client web socket state service.
/// </summary>
public interface IClientWebSocketStateService
{
    /// <summary>
    /// Gets the client web socket state.
    /// </summary>
    ClientWebSocketState State { get; }

    /// <summary>
    /// Event raised when the client web socket state changes.
    /// </summary>
    event EventHandler<ClientWebSocketState>? StateChanged;
}
