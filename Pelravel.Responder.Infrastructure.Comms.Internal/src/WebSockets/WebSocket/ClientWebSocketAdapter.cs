/*
 * Puts a System.Net.WebSockets.ClientWebSocket behind IClientWebSocket and its options behind
 * IClientWebSocketOptions. A new adapter, and so a new socket, is made for every connect.
 */
using System.Net.WebSockets;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets.WebSocket;

/// <summary>
/// Options returns the adapter itself, so every option set through it goes straight into the
/// wrapped socket's options. ClientWebSocket accepts option changes only before ConnectAsync
/// starts, so set the keep-alive interval and headers first.
/// </summary>
public class ClientWebSocketAdapter : IClientWebSocket, IClientWebSocketOptions
{
    /// <summary>
    /// Created with the adapter and never replaced. A ClientWebSocket can be connected only once,
    /// so one adapter serves one connection.
    /// </summary>
    private readonly ClientWebSocket _socket = new();

    public IClientWebSocketOptions Options => this;

    public TimeSpan KeepAliveInterval
    {
        get => _socket.Options.KeepAliveInterval;
        set => _socket.Options.KeepAliveInterval = value;
    }

    public void SetRequestHeader(string headerName, string headerValue) => _socket.Options.SetRequestHeader(headerName, headerValue);

    public Task ConnectAsync(Uri uri, CancellationToken cancellationToken) => _socket.ConnectAsync(uri, cancellationToken);

    public Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken token) => _socket.ReceiveAsync(buffer, token);

    public Task SendAsync(ArraySegment<byte> message, WebSocketMessageType messageType, bool endOfMessage, CancellationToken cancellationToken) =>
        _socket.SendAsync(message, messageType, endOfMessage, cancellationToken);

    /// <summary>
    /// Abort drops the connection at once, without the close handshake that CloseAsync performs.
    /// </summary>
    public void Abort() => _socket.Abort();

    /// <summary>
    /// Despite its name, the first parameter carries whatever close status the caller passes.
    /// </summary>
    public Task CloseAsync(WebSocketCloseStatus normalClosure, string statusDescription, CancellationToken cancellationToken) =>
        _socket.CloseAsync(normalClosure, statusDescription, cancellationToken);
}
