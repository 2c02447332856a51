using System.Collections.Concurrent;

using Microsoft.Extensions.Logging;

using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Processor;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Json;

using Newtonsoft.Json;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming.ResponseHandler;

/// <summary>
/// Provides a processor for handling client WebSocket responses, ensuring responses are processed sequentially while
/// allowing multiple producers to enqueue responses concurrently.
/// </summary>
/// <remarks>This class manages the lifecycle of processing client WebSocket responses by using a thread-safe
/// blocking collection for queuing and sequential processing. Responses are processed by a single fire-and-forget
/// task within the user's session scope, ensuring ordered streaming message delivery and support for concurrent
/// producers. Logging is available for monitoring processing activity and diagnosing errors.</remarks>
/// <param name="logger">The logger used to record diagnostic information and errors that occur while processing client WebSocket responses.</param>
/// <param name="responseDispatcher">The dispatcher that passes each deserialized streaming response to its registered handlers.</param>
/// <param name="sessionService">The session service is used to ensure the asynchronous task that processes WebSocket response messages has access to the user session.</param>
public class StreamingWebSocketResponseProcessor(
    ILogger<StreamingWebSocketResponseProcessor> logger,
    IStreamingResponseDispatcher responseDispatcher,
    IUserSessionService sessionService)
    : IClientWebSocketResponseProcessor
{
    private BlockingCollection<ClientWebSocketResponse>? _responses;

    public void StartProcessing(CancellationToken cancellationToken)
    {
        _responses = new BlockingCollection<ClientWebSocketResponse>();
        sessionService.FireAndForgetInSession(ProcessResponsesAsync, cancellationToken);
    }

    public void ProcessResponse(ClientWebSocketResponse response, CancellationToken cancellationToken)
    {
        _responses?.Add(response, cancellationToken);
    }

    // Singleton task that sequentially processes the responses from the client web socket in the session scope
    private async Task ProcessResponsesAsync(CancellationToken cancellationToken)
    {
        try
        {
            var responses = _responses;
            while (!cancellationToken.IsCancellationRequested && responses is { IsCompleted: false })
            {
                var response = responses.Take(cancellationToken);
                await ProcessQueuedResponseAsync(response, cancellationToken);
            }
        }
        catch (OperationCanceledException)
        {
            // Normal shutdown - no logging needed
        }
        catch (InvalidOperationException)
        {
            // Queue completed or disposed by StopProcessing - normal shutdown
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error processing responses");
        }
    }

    private async Task ProcessQueuedResponseAsync(
        ClientWebSocketResponse webSocketResponse,
        CancellationToken cancellationToken)
    {
        using var scope = logger.NewScope(s => s.ServerPush().AddWebSocketResponseDetails(webSocketResponse));
        logger.LogStartOperation("Processing web socket response {responseId}", webSocketResponse.Id);

        try
        {
            var streamingResponse = DeserializeResponse(webSocketResponse);
            var responseType = streamingResponse.GetJsonInheritanceTypeString();

            using var streamingResponseScope = logger.NewScope(s => s.StreamingResponse(streamingResponse));
            LogTraceResponseContents(webSocketResponse, responseType);

            using (logger.NewScope(s => s.ServerPush()))
            {
                await responseDispatcher.DispatchResponseAsync(streamingResponse, cancellationToken);
            }

            logger.LogEndOperationSuccess("Processed {streamingResponseType} web socket response {responseId}",
                responseType, webSocketResponse.Id);
        }
        catch (Exception ex)
        {
            LogTraceResponseContents(webSocketResponse);
            logger.LogEndOperationFailure(ex, "Error processing web socket response {responseId}", webSocketResponse.Id);
        }
    }

    private void LogTraceResponseContents(ClientWebSocketResponse response, string? responseType = null)
    {
        if (logger.IsEnabled(LogLevel.Trace))
        {
            using var scope = logger.NewScope(s => s.AddTraceContentProperties(response).StartOperationDetails());
            logger.LogTrace("Streaming response content {streamingResponseType} {requestId} - {charCount} chars",
                responseType ?? "unparsable", response.Id, response.Message.Length);
        }
    }

    private StreamingResponse DeserializeResponse(ClientWebSocketResponse responseMessage)
    {
        StreamingResponse response;
        try
        {
            response = JsonSerialize.DeserializeObject<StreamingResponse>(responseMessage.Message)!;
        }
        catch (JsonSerializationException e)
        {
            response = JsonSerialize.DeserializeObject<StreamingResponse>(responseMessage.Message, true)!;

            using var scope = logger.NewScope(s => s.StreamingResponse(response));
            logger.LogWarning(e, "Failed to deserialize StreamingResponse with required properties, disabled required properties");
        }

        if (response.GetType() == typeof(StreamingResponse))
        {
            var typeFromJson = GetTypeFromUnknownResponse(responseMessage.Message);
            logger.LogError("Unable to deserialize unexpected web socket response type: {streamingResponseType}", typeFromJson);
            throw new ArgumentOutOfRangeException("Unable to deserialize web socket response, unexpected type: " + typeFromJson);
        }

        return response;
    }

    private string GetTypeFromUnknownResponse(string responseMessage)
    {
        try
        {
            return JsonConvert.DeserializeObject<UnknownStreamingResponse>(responseMessage)!.Type!;
        }
        catch (Exception)
        {
            logger.LogError("Unable to deserialize unknown web socket response as JSON to determine type");
            throw;
        }
    }

    public void StopProcessing()
    {
        try
        {
            logger.LogInformation("Disposing response queue");
            _responses?.CompleteAdding();
            _responses?.Dispose();
        }
        catch (Exception ex)
        {
            logger.LogError(ex, "Error disposing response queue");
        }
        finally
        {
            _responses = null;
        }
    }
}
