/*
 * Declares a factory that produces the generated ConnectionRequest model from no arguments.
 */
namespace Pelravel.Responder.Core.GatewayClients.Streaming;

using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

public interface IConnectionRequestFactory
{
    ConnectionRequest CreateRequest();
}
