/*
 * Wraps a client WebSocket behind an interface with connect, send, receive, abort and close, and
 * with options that are set before connecting, so code can work against a substitutable socket.
 */
using System.Net.WebSockets;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets.WebSocket;

public interface IClientWebSocket
{
    IClientWebSocketOptions Options { get; }

    Task ConnectAsync(Uri uri, CancellationToken cancellationToken);

    /// <summary>
    /// The result reports the byte count, message type and whether the message ended.
    /// </summary>
    Task<WebSocketReceiveResult> ReceiveAsync(ArraySegment<byte> buffer, CancellationToken token);

    Task SendAsync(
        ArraySegment<byte> message,
        WebSocketMessageType messageType,
        bool endOfMessage,
        CancellationToken cancellationToken);

    void Abort();

    Task CloseAsync(WebSocketCloseStatus normalClosure, string statusDescription, CancellationToken cancellationToken);
}
