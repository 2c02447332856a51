/*
 * Options for a client WebSocket: extra handshake headers and the keep-alive interval.
 */
namespace Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets.WebSocket;

public interface IClientWebSocketOptions
{
    void SetRequestHeader(string headerName, string headerValue);

    public TimeSpan KeepAliveInterval { get; set; }
}
