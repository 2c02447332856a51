/*
 * Lets callers register a typed handler for one kind of StreamingResponse; IStreamingService
 * inherits this.
 */
namespace Pelravel.Responder.Core.GatewayClients.Streaming;

using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;

public interface IStreamingResponseRegister
{
    void RegisterForResponse<T>(StreamingResponseHandler<T> responseHandler)
        where T : StreamingResponse;
}
