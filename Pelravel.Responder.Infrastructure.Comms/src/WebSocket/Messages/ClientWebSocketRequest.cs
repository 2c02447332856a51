/*
 * A WebSocket message that also carries a request type; its Id must be supplied, never generated.
 */
namespace Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages
{
    public class ClientWebSocketRequest : ClientWebSocketMessage
    {
        public ClientWebSocketRequest(string id, string message, string requestType) : base(id, message)
        {
            RequestType = requestType;
        }

        public string RequestType { get; }
    }
}
