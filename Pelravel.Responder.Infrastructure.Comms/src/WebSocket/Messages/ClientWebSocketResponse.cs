/*
 * A WebSocket message whose Id is always a freshly generated GUID.
 */
namespace Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages
{
    public class ClientWebSocketResponse : ClientWebSocketMessage
    {
        public ClientWebSocketResponse(string message)
            : base(message)
        {
        }
    }
}
