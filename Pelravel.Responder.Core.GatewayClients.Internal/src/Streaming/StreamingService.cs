/*
 * Derives a streaming state from the client web socket's state, and adds a FullyConnected state
 * when the server's connection response carries a non-error status. StreamingStateChanged is
 * raised only when the value actually changes. The class also serializes streaming requests to
 * JSON, sends them over the web socket with start, end and failure logging, and passes
 * response-handler registrations on to the register. A lock guards the state, and notifications
 * are raised after the lock is released.
 */
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Pelravel.Responder.Core.GatewayClients.Extensions;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;
using Pelravel.Responder.Infrastructure.Logging.Logger;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming;

public class StreamingService : IStreamingService
{
    private readonly ILogger<StreamingService> _logger;

    private readonly IClientWebSocketService _webSocketService;

    private readonly IStreamingResponseRegister _responseRegisterService;
    
    /// <summary>
    /// Guards only _state.
    /// </summary>
    private readonly object _lock = new();

    private StreamingState _state;

    public event EventHandler<StreamingState>? StreamingStateChanged;

    public StreamingService(ILogger<StreamingService> logger, IClientWebSocketService webSocketService, IStreamingResponseRegister responseRegisterService)
    {
        _logger = logger;
        _webSocketService = webSocketService;
        _responseRegisterService = responseRegisterService;
        _webSocketService.StateChanged += ClientWebSocketServiceOnStateChanged;
        
        RegisterForResponse<ConnectionResponse>(OnWebSocketConnectionResponse);
     }

    public StreamingState State
    {
        get
        {
            lock (_lock)
            {
                return _state;
            }
        }

        private set
        {
            bool changed = false;
            lock (_lock)
            {
                // Compare-and-set happens under the lock. Setting Connecting twice in a row raises
                // the event once, for the first call only.
                if (!Equals(_state, value))
                {
                    changed = true; 
                    
                    _state = value;
                }
            }
                
            // The event is raised outside the lock, so handlers that read State, as the setup
            // service does, don't run while the lock is held. Handlers run synchronously on the
            // thread that set the state.
            if (changed)
            {
                StreamingStateChanged?.Invoke(this, value);
            }
        }
    }

    public void RegisterForResponse<T>(StreamingResponseHandler<T> responseHandler) where T : StreamingResponse
    {
        _responseRegisterService.RegisterForResponse(responseHandler);
    }

    public async Task SendRequestAsync(StreamingRequest streamingRequest, CancellationToken cancellationToken)
    {
        // These values are read before the try so the catch can include them in its log. An
        // exception thrown here propagates without being logged.
        string requestType = streamingRequest.GetJsonInheritanceTypeString();
        string requestId = streamingRequest.RequestId;

        try
        {
            // A using declaration disposes the scope at the end of the try block. That happens
            // before the catch runs, so the failure log is written outside this scope.
            using var scope = _logger.NewScope(s => s.StreamingRequestOperation(streamingRequest));
            _logger.LogStartOperation("Sending streaming request {streamingRequestType} {streamingRequestId}", requestType, requestId);
            string json = JsonConvert.SerializeObject(streamingRequest);
            ClientWebSocketRequest request = new(requestId, json, requestType);
            LogTraceRequestContents(request);
            await _webSocketService.SendRequestAsync(request, cancellationToken);
            _logger.LogEndOperationSuccess("Successfully sent streaming request {streamingRequestType} {streamingRequestId}", requestType, requestId);
        }
        catch (Exception ex)
        {
            _logger.LogEndOperationFailure(ex, "Failed to send streaming request {streamingRequestType} {streamingRequestId}", requestType, requestId);
            // The exception is rethrown so that callers can see it. The setup service's send, for
            // example, catches and logs it.
            throw;
        }
    }

    private void LogTraceRequestContents(ClientWebSocketRequest request)
    {
        // The check avoids building the trace scope when trace logging is off. Only the character
        // count appears in the message text.
        if (_logger.IsEnabled(LogLevel.Trace))
        {
            using var scope = _logger.NewScope(s => s.AddTraceContentProperties(request).StartOperationDetails());
            _logger.LogTrace("Streaming request content {streamingRequestType} {streamingRequestId} - {charCount} chars", 
                request.RequestType, request.Id, request.Message.Length);
        }
    }
    
    private void ClientWebSocketServiceOnStateChanged(object? sender, ClientWebSocketState state)
    {
        // Every web socket change overwrites the current state, including FullyConnected. For
        // example, Connected gives WebsocketConnected, a non-error connection response then gives
        // FullyConnected, and a later Disconnecting gives Disconnecting.
        State = ConvertToStreamingState(state);
    }

    private Task OnWebSocketConnectionResponse(ConnectionResponse response, CancellationToken cancellationToken)
    {
        // An error status leaves the state unchanged. The setup service handles the retry for that
        // case.
        if (!((System.Net.HttpStatusCode)response.Payload.Result).IsError())
        {
            State = StreamingState.FullyConnected;                
        }

        return Task.CompletedTask;
    }
    
    private StreamingState ConvertToStreamingState(ClientWebSocketState state)
    {
        // The web socket state values map one to one, with Connected becoming WebsocketConnected.
        // Any other value throws inside the StateChanged handler, so the exception reaches
        // whatever raised the web socket event.
        return state switch
        {
            ClientWebSocketState.Disconnected => StreamingState.Disconnected,
            ClientWebSocketState.Connecting => StreamingState.Connecting,
            ClientWebSocketState.Connected => StreamingState.WebsocketConnected,
            ClientWebSocketState.Disconnecting => StreamingState.Disconnecting,
            _ => throw new ArgumentOutOfRangeException(nameof(state), state, null)
        };
    }
}
