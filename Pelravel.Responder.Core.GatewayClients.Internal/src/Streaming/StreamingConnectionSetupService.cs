/*
 * Registers the device on the streaming channel every time its socket reports Connected. The
 * constructor subscribes to state changes and to ConnectionResponse messages, so both paths are
 * live as soon as an instance exists. On connect it runs inside a user session, builds a fresh
 * request from the factory and sends it only if the channel is still connected. An error result in
 * the reply triggers a back-off reconnect, any other result resets the back-off, and failures are
 * logged rather than thrown.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.GatewayClients.Generated.Streaming;
using Pelravel.Responder.Core.GatewayClients.Streaming;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Core.GatewayClients.Internal.Streaming;

// Create and send the connection request message as a result of a web socket connect event
public class StreamingConnectionSetupService : IRequiredComponent
{
    private readonly ILogger<StreamingConnectionSetupService> _logger;
    private readonly IStreamingService _streamingService;
    private readonly IUserSessionService _sessionService;
    private readonly IConnectionRequestFactory _connectionRequestFactory;
    /// <summary>
    /// Used here only for back-off control; the messages themselves go through _streamingService.
    /// </summary>
    private readonly Infrastructure.Comms.WebSocket.IClientWebSocketService _webSocketService;

    public StreamingConnectionSetupService(ILogger<StreamingConnectionSetupService> logger
        , IStreamingService streamingService
        , IUserSessionService sessionService
        , IConnectionRequestFactory connectionRequestFactory
        , Infrastructure.Comms.WebSocket.IClientWebSocketService webSocketService)
    {
        _logger = logger;
        _streamingService = streamingService;
        _sessionService = sessionService;
        _connectionRequestFactory = connectionRequestFactory;
        _webSocketService = webSocketService;
        
        _streamingService.StreamingStateChanged += StreamingServiceOnStateChanged;

        _streamingService.RegisterForResponse<ConnectionResponse>(OnWebSocketConnectionResponse);
    }

    /// <summary>
    /// Other states are ignored. As an async void handler it must catch everything itself, since an
    /// exception escaping here would not reach the event raiser.
    /// </summary>
    private async void StreamingServiceOnStateChanged(object? sender, StreamingState state)
    {
        if (state == StreamingState.WebsocketConnected)
        {
            try
            {
                await _sessionService.RunInSessionAsync(OnWebSocketConnectedAsync);
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error processing web socket connect");
            }
        }
    }

    private async Task OnWebSocketConnectedAsync(System.Threading.CancellationToken cancellationToken)
    {
        await SendNewWebSocketRegistrationMessage(cancellationToken);
    }

    private Task OnWebSocketConnectionResponse(ConnectionResponse response,
        System.Threading.CancellationToken cancellationToken)
    {
        MessageResponsePayload payload = response.Payload;
        // IsError on the cast status decides whether a code counts as an error. The error path
        // returns the reconnect task and skips the back-off reset.
        HttpStatusCode status = (HttpStatusCode)payload.Result;
        if (status.IsError())
        {
            _logger.LogWarning("Received error status {status} - retrying connection", status);
            return _webSocketService.ReconnectWithBackOffAsync();
        }

        _webSocketService.ResetBackOff();
        _logger.LogInformation("Received connection response for {correlationId} with status {status}", 
            payload.CorrelationId, payload.Result);
        return Task.CompletedTask;
    }

    private Task SendNewWebSocketRegistrationMessage(System.Threading.CancellationToken cancellationToken)
    {
        // A new request is built on every connect rather than reused.
        var registration = _connectionRequestFactory.CreateRequest();
        return SendWebSocketRegistrationMessage(registration, cancellationToken);
    }

    private async Task SendWebSocketRegistrationMessage(ConnectionRequest connectionRequest
        , System.Threading.CancellationToken cancellationToken)
    {
        _logger.LogStartOperation("Initialising streaming connection");
        try
        {
            // State is checked again because the socket can drop between the Connected event and
            // this send. In that case only a warning is logged and no retry is started here.
            if (_streamingService.State == StreamingState.WebsocketConnected)
            {
                await _streamingService.SendRequestAsync(connectionRequest, cancellationToken);
                _logger.LogEndOperationSuccess("Streaming connection initialized");
            }
            else
            {
                _logger.LogEndOperationWarning("Streaming connection not initialized, web socket not connected");
            }
        }
        catch (Exception e)
        {
            // Send failures end the logged operation as failed and are not rethrown to the session
            // runner.
            _logger.LogEndOperationFailure(e, "Error initializing streaming connection");
        }
    }
}
