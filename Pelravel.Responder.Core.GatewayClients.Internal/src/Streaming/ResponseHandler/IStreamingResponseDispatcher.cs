/*
 * Declares a dispatcher that delivers one streaming response asynchronously with cancellation, in
 * addition to the registration members inherited from IStreamingResponseRegister.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming.ResponseHandler;

public interface IStreamingResponseDispatcher : IStreamingResponseRegister
{
    Task DispatchResponseAsync(StreamingResponse response, CancellationToken cancellationToken);
}
