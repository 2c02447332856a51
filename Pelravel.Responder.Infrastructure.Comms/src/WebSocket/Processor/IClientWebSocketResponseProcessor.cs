using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;

namespace Pelravel.Responder.Infrastructure.Comms.WebSocket.Processor;

/// <summary>
/// Interface for processing client WebSocket responses.
/// </summary>
public interface IClientWebSocketResponseProcessor
{
    /// <summary>
    /// Starts the response processing loop.
    /// </summary>
    /// <param name="cancellationToken">Cancellation token.</param>
    void StartProcessing(CancellationToken cancellationToken);

    /// <summary>
    /// Processes a client WebSocket response.
    /// </summary>
    /// <param name="response">The client WebSocket response to process.</param>
    void ProcessResponse(ClientWebSocketResponse response, CancellationToken cancellationToken);

    /// <summary>
    /// Stops the response processing loop.
    /// </summary>
    void StopProcessing();
}
