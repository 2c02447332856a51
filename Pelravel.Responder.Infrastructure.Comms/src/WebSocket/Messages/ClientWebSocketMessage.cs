/*
 * A WebSocket message with an identifier; the one-argument constructor generates a new GUID string
 * as Id, the other uses the given one.
 */
namespace Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages
{
    public class ClientWebSocketMessage
    {
        public string Id { get; }
        public string Message { get; }

        public ClientWebSocketMessage(string message)
            : this(Guid.NewGuid().ToString(), message)
        {
        }

        public ClientWebSocketMessage(string id, string message)
        {
            Id = id;
            Message = message;
        }
    }
}
