/*
 * Sends a streaming connection request when the streaming service reports the Ready state, and
 * handles the server's connection response by reconnecting the web socket with back-off on an
 * error status, or by resetting back-off otherwise. The constructor subscribes both handlers, so
 * creating the instance is enough to activate it. The send runs through the session service, which
 * supplies the cancellation token. The Ready state is checked again just before sending, since it
 * may have changed after the event fired.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming;

public class StreamingConnectionSetupService : IRequiredComponent
{
    private readonly ILogger<StreamingConnectionSetupService> _logger;
    private readonly IStreamingService _streamingService;
    private readonly IUserSessionService _sessionService;
    private readonly IConnectionRequestFactory _connectionRequestFactory;
    private readonly IClientWebSocketService _webSocketService;
    
    public StreamingConnectionSetupService(
        ILogger<StreamingConnectionSetupService> logger,
        IStreamingService streamingService,
        IUserSessionService sessionService,
        IConnectionRequestFactory connectionRequestFactory,
        IClientWebSocketService webSocketService)
    {
        _logger = logger;
        _streamingService = streamingService;
        _sessionService = sessionService;
        _connectionRequestFactory = connectionRequestFactory;
        _webSocketService = webSocketService;

        _streamingService.StreamingStateChanged += StreamingServiceOnStateChanged;
        _streamingService.RegisterForResponse<Generated.Streaming.ConnectionResponse>(OnWebSocketConnectionResponse);
    }
    
    /// <summary>
    /// Any other state value is ignored. The method is async void, so no caller can observe its
    /// exceptions; the catch logs them instead. The state event is raised synchronously, so the
    /// raiser regains control at the first await.
    /// </summary>
    private async void StreamingServiceOnStateChanged(object? sender, StreamingState state)
    {
        if (state == StreamingState.Ready)
        {
            try
            {
                await _sessionService.RunInSessionAsync(OnWebSocketConnectedAsync);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error processing web socket connect");
            }
        }
    }
    
    private async Task OnWebSocketConnectedAsync(CancellationToken cancellationToken)
    {
        await SendNewWebSocketRegistrationMessage(cancellationToken);
    }
    
    private Task OnWebSocketConnectionResponse(Generated.Streaming.ConnectionResponse response, CancellationToken cancellationToken)
    {
        var operationResult = response.Payload;
        // The numeric result is cast to an HTTP status so that IsError can classify it.
        // StreamingService also handles this same response type and moves to FullyConnected when
        // the status is not an error.
        var responseCode = (System.Net.HttpStatusCode)operationResult.Result;

        if (responseCode.IsError())
        {
            _logger.LogWarning("Received error status {status} - retrying connection", responseCode);
            // The reconnect task is returned, so whoever invokes this handler awaits the back-off
            // reconnect. The success log below is skipped.
            return _webSocketService.ReconnectWithBackOffAsync();
        }
        
        _webSocketService.ResetBackOff();

        _logger.LogInformation("Received connection response for {correlationId} with status {status}", operationResult.CorrelationId, operationResult.Result);
        return Task.CompletedTask;
    }
    
    
    private Task SendNewWebSocketRegistrationMessage(CancellationToken cancellationToken)
    {
        // Each send builds a fresh request from the factory.
        var connectionRequest = _connectionRequestFactory.CreateRequest();
        return SendWebSocketRegistrationMessage(connectionRequest, cancellationToken);
    }

    private async Task SendWebSocketRegistrationMessage(Generated.Streaming.ConnectionRequest connectionRequest, CancellationToken cancellationToken)
    { 
        _logger.LogStartOperation("Initialising streaming connection");

        try
        {
            // If the state is no longer Ready, nothing is sent here; another attempt happens only
            // on the next change to Ready.
            if (_streamingService.State == StreamingState.Ready)
            {
                await _streamingService.SendRequestAsync(connectionRequest, cancellationToken);
                _logger.LogEndOperationSuccess("Streaming connection initialized");

                return;
            }
                
            _logger.LogEndOperationWarning("Streaming connection not initialized, web socket not connected");
        }
        catch (Exception ex)
        {
            // The exception is logged and swallowed. As a result, the event handler's catch only
            // sees failures raised outside this method.
            _logger.LogEndOperationFailure(ex, "Error initializing streaming connection");

        }
    }
}
