/*
 * Keeps one authenticated client web socket connected while the shared comms status is Up, and
 * closed under any other status. Connect, reconnect and disconnect run under a single connection
 * lock, and each method ending in Unsafe expects its caller to hold it. A successful connect
 * starts the response processor and a fire-and-forget receive loop that joins frames into messages
 * and passes text messages on. If the server closes an active connection, the loop reconnects; if
 * receiving fails, it disconnects and reports a failure. Sends are serialised by a separate
 * request lock, and backoff reconnects draw waits from an enumerator that only ResetBackOff
 * restarts.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Processor;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets;

public class ClientWebSocketService : IClientWebSocketService, IClientWebSocketStateService, IShutdownAware
{
    private readonly ILogger<ClientWebSocketService> _logger;
    private readonly IBaseAddressSource _baseAddressSource;
    private readonly IUserTokensSource _tokenSource;
    private readonly IDeviceService _deviceService;
    private readonly ICommsStatusManager _statusManager;
    private readonly IClientWebSocketResponseProcessor _responseProcessor;
    private readonly IUserSessionService _sessionService;
    /// <summary>
    /// Timeout source for a graceful close. It is reused through TryReset, and replaced with a new
    /// source when the reset fails because the source was already cancelled, for example by an
    /// earlier timeout.
    /// </summary>
    private CancellationTokenSource _disconnectCts = new();
    private readonly ITimeProvider _timeProvider;
    /// <summary>
    /// Serialises sends, because a ClientWebSocket allows only one outstanding SendAsync at a time.
    /// </summary>
    private readonly SemaphoreSlim _requestLock;
    /// <summary>
    /// Guards _socket and the State transitions made by connect, reconnect and disconnect.
    /// </summary>
    private readonly SemaphoreSlim _connectionLock;
    private readonly IBackoffStrategy _reconnectBackoffStrategy;

    /// <summary>
    /// Starts as Disconnected, so the first connect passes the state check in ConnectUnsafeAsync.
    /// </summary>
    private ClientWebSocketState _state = ClientWebSocketState.Disconnected;
    /// <summary>
    /// Assigned only in TryConnectUnsafe, and disposed and cleared in FinishDisconnect.
    /// </summary>
    private ClientWebSocket? _socket;

    /// <summary>
    /// Position in the backoff sequence; each backoff connect uses up one interval.
    /// </summary>
    private IEnumerator<TimeSpan>? _reconnectIntervalEnumerator;
    public event EventHandler<ClientWebSocketState>? StateChanged;

    public ClientWebSocketService(ILogger<ClientWebSocketService> logger,
        IBaseAddressSource baseAddressSource,
        IUserTokensSource tokenSource,
        IDeviceService deviceService,
        ICommsStatusManager statusManager,
        IClientWebSocketResponseProcessor responseProcessor,
        IUserSessionService sessionService,
        IOptions<WebSocketSettings> settingsOptions,
        ITimeProvider timeProvider)
    {
        _logger = logger;
        _baseAddressSource = baseAddressSource;
        _tokenSource = tokenSource;
        _deviceService = deviceService;
        _statusManager = statusManager;
        _requestLock = new SemaphoreSlim(1, 1);
        _connectionLock = new SemaphoreSlim(1, 1);
        _responseProcessor = responseProcessor;
        _sessionService = sessionService;
        _timeProvider = timeProvider;
        _reconnectBackoffStrategy = settingsOptions.Value.ReconnectBackoffStrategy;

        // Creates the enumerator before any connect can run, so GetNextInterval has a sequence to
        // read.
        ResetBackOff();

        // Every later status change re-evaluates the connection until ShutdownAsync removes this
        // subscription.
        _statusManager.StatusChanged += StatusManagerOnStatusChanged;
    }

    public ClientWebSocketState State
    {
        get => _state;
        private set
        {
            // StateChanged fires only on a real change; when FinishDisconnect assigns Disconnected
            // while already Disconnected, subscribers hear nothing.
            if (!Equals(_state, value))
            {
                _state = value;
                OnStateChanged(value);
            }
        }
    }

    public async Task ReconnectWithBackOffAsync()
    {
        // The lock is held for the whole sequence, including the backoff wait, so status-driven
        // connects queue behind it.
        await _connectionLock.RunAsync(ReconnectWithBackOffUnsafeAsync);
    }

    public void ResetBackOff()
    {
        // A fresh enumeration, so the next backoff connect waits the strategy's first interval
        // again.
        _reconnectIntervalEnumerator = _reconnectBackoffStrategy.GetIntervals().GetEnumerator();
    }

    private async Task ReconnectWithBackOffUnsafeAsync()
    {
        // Disconnecting first matters because ConnectUnsafeAsync does nothing while State is
        // Connecting or Connected.
        await EnsureDisconnectUnsafeAsync();

        await _sessionService.RunInSessionAsync(ConnectWithBackoffUnsafeAsync);
    }

    /// <summary>
    /// Example: with intervals of 1s, 2s and 4s, three successive calls wait 1s, 2s and 4s before
    /// connecting, and a fourth only logs the warning.
    /// </summary>
    private async Task ConnectWithBackoffUnsafeAsync(CancellationToken cancellationToken)
    {
        var backOffInterval = GetNextInterval();

        if (backOffInterval.HasValue)
        {
            _logger.LogInformation("Websocket waiting {backOffInterval} before connecting", backOffInterval.Value);
            await _timeProvider.Delay(backOffInterval.Value, cancellationToken);
            await ConnectUnsafeAsync(cancellationToken);
        }
        else
        {
            _logger.LogWarning("Websocket not attempting connect as end of backoff intervals reached");
        }
    }

    private TimeSpan? GetNextInterval()
    {
        var hasNextInterval = _reconnectIntervalEnumerator?.MoveNext();
        // MoveNext returning false, or a null enumerator giving a null result, both fail the
        // comparison with true, so null is returned and the caller stops.
        return hasNextInterval == true ? _reconnectIntervalEnumerator?.Current : null;
    }

    /// <summary>
    /// Reads the status current when the lock is acquired, not the event arguments, so rapid
    /// changes settle on the latest status.
    /// </summary>
    private async void StatusManagerOnStatusChanged(object? sender, CommsStatusChange e)
    {
        await _connectionLock.RunAsync(UpdateFromCommsStateUnsafeAsync);
    }

    public Task ReconnectAsync()
    {
        return _connectionLock.RunAsync(ReconnectUnsafeAsync);
    }

    private async Task ReconnectUnsafeAsync()
    {
        await EnsureDisconnectUnsafeAsync();
        await UpdateFromCommsStateUnsafeAsync();
    }

    private async Task UpdateFromCommsStateUnsafeAsync()
    {
        // Only Up leads to a connect; every other status closes the socket.
        if (_statusManager.Status == CommsStatus.Up)
        {
            await EnsureConnectedUnsafeAsync();
        }
        else
        {
            await EnsureDisconnectUnsafeAsync();
        }
    }

    private async Task EnsureConnectedUnsafeAsync()
    {
        try
        {
            // Connect errors are logged and absorbed here, so they do not escape status-change
            // handling.
            await _sessionService.RunInSessionAsync(ConnectUnsafeAsync);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error connecting to web socket in session");
        }
    }

    private async Task ConnectUnsafeAsync(CancellationToken cancellationToken)
    {
        switch (State)
        {
            // Skips a second connect while one is in progress or already established.
            case ClientWebSocketState.Connecting:
            case ClientWebSocketState.Connected:
                break;
            default:
            {
                State = ClientWebSocketState.Connecting;

                bool successfullyConnected;
                try
                {
                    successfullyConnected = await TryConnectUnsafe(cancellationToken);
                }
                catch
                {
                    // Exceptions reaching here come from outside TryConnectUnsafe's own catch
                    // blocks, such as GetTokens; the state is reset to Disconnected before
                    // rethrowing.
                    FinishDisconnect();
                    throw;
                }

                if (successfullyConnected)
                {
                    // Receiving starts only after a successful connect, because the receive loop
                    // reads the _socket just created.
                    StartProcessingResponses(cancellationToken);
                }

                break;
            }
        }
    }

    private async Task<bool> TryConnectUnsafe(CancellationToken cancellationToken)
    {
        var tokens = await _tokenSource.GetTokens(cancellationToken);

        var successfullyConnected = false;

        using (_logger.NewScope(s => s.WebSocketConnectOperation().UserTokens(tokens), true))
        {
            try
            {
                _logger.LogStartOperation(
                    "Connecting to web socket with access token: {tokenCorrelationId}", tokens.CorrelationId);

                // A new socket for each attempt, because a ClientWebSocket instance can be
                // connected only once; headers must be set before ConnectAsync.
                _socket = new ClientWebSocket();
                _socket.Options.SetRequestHeader("Authorization", "Bearer " + tokens.AccessToken);
                // The device id header is sent empty when the device has no id.
                _socket.Options.SetRequestHeader("deviceId", _deviceService.Device.Id ?? "");
                _socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(30);

                var uri = _baseAddressSource.GetBaseAddress<IClientWebSocketService>();

                await _socket.ConnectAsync(uri, cancellationToken);

                // A completed handshake is reported as a comms success before the cancellation
                // check that follows.
                _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Success);

                // Cancellation after the handshake lands in the catch below, where
                // FinishDisconnect disposes the open socket, State never reaches Connected and
                // false is returned.
                cancellationToken.ThrowIfCancellationRequested();

                State = ClientWebSocketState.Connected;
                _logger.LogEndOperationSuccess("Connected to web socket");

                successfullyConnected = true;
            }
            catch (OperationCanceledException)
            {
                _logger.LogEndOperationWarning("Connection to web socket cancelled");
                FinishDisconnect();
            }
            catch (WebSocketException e) when
                (e.WebSocketErrorCode == WebSocketError.NotAWebSocket && e.Message.Contains("401"))
            {
                _logger.LogEndOperationFailure(e, "Error connecting to web socket.  Marking access token as invalid");
                tokens.NotifyAuthenticationFailure();
                // The connect path already holds the connection lock, so the non-locking
                // disconnect is used.
                DisconnectWithCommsFailureUnsafe();
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error connecting to web socket");
                DisconnectWithCommsFailureUnsafe();
            }
        }

        return successfullyConnected;
    }

    private void StartProcessingResponses(CancellationToken cancellationToken)
    {
        try
        {
            _responseProcessor.StartProcessing(cancellationToken);
            // The socket is captured when the delegate runs, so the loop keeps reading that socket
            // even if _socket is later reassigned.
            _sessionService.FireAndForgetInSession(token => ReceiveAsync(_socket!, token), cancellationToken);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error starting web socket processing");
            DisconnectWithCommsFailureUnsafe();
        }
    }

    private async Task ReceiveAsync(ClientWebSocket socket, CancellationToken token)
    {
        var requireReconnect = false;

        using (_logger.NewScope(s => s.WebSocketReceiveOperation(), true))
        {
            try
            {
                _logger.LogStartOperation("Start receiving from web socket");

                var isClosed = false;

                // Example: a 5000-byte message arrives as reads of 2048, 2048 and 904 bytes, with
                // EndOfMessage set only on the last.
                var buffer = new ArraySegment<byte>(new byte[2048]);
                do
                {
                    // A fresh stream for each message, so each response is decoded on its own.
                    using var ms = new MemoryStream();
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(buffer, token);
                        await ms.WriteAsync(buffer.Array!, buffer.Offset, result.Count, token);
                    } while (!result.EndOfMessage);

                    switch (result.MessageType)
                    {
                        case WebSocketMessageType.Text:
                        {
                            await ProcessResponseAsync(ms, token);
                            break;
                        }
                        case WebSocketMessageType.Close:
                        {
                            isClosed = true;

                            // Reconnects only when the server closed an active connection; a close
                            // seen during the client's own disconnect finds Disconnecting or
                            // Disconnected.
                            requireReconnect = State == ClientWebSocketState.Connected;

                            _logger.LogEndOperationWarning(
                                "Web socket closed, require reconnect {requireReconnect}: {webSocketCloseStatus} - {webSocketCloseStatusDescription}.",
                                requireReconnect,
                                result.CloseStatus,
                                result.CloseStatusDescription);

                            break;
                        }
                        // Binary frames are logged and otherwise ignored.
                        default:
                        {
                            _logger.LogWarning("Web socket received non-text result: {webSocketResultMessageType}",
                                result.MessageType);

                            break;
                        }
                    }
                } while (!isClosed);
            }
            catch (OperationCanceledException)
            {
                _logger.LogEndOperationWarning("Web socket receive cancelled");
            }
            catch (WebSocketException e)
            {
                _logger.LogEndOperationFailure(e, "Web socket error receiving from web socket");
                // This loop runs outside the connection lock, so the locking disconnect is used.
                await DisconnectWithCommsFailureAsync();
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error receiving from web socket");
                await DisconnectWithCommsFailureAsync();
            }
        }

        // The reconnect runs after the logging scope ends and goes through the locked path, where
        // the comms status decides whether to connect.
        if (requireReconnect)
        {
            await ReconnectAsync();
        }
    }

    private async Task ProcessResponseAsync(Stream ms, CancellationToken token)
    {
        // Writing left the position at the end, so it is rewound before reading.
        ms.Seek(0, SeekOrigin.Begin);

        using var reader = new StreamReader(ms, Encoding.UTF8);

        var responseString = await reader.ReadToEndAsync();

        var response = new ClientWebSocketResponse(responseString);

        using (_logger.NewScope(s => s.AddWebSocketResponseDetails(response), true))
        {
            _logger.LogInformation("Received web socket response, queued for processing {webSocketResponseId}",
                response.Id);

            // Don't await processing - we want to go back to read the next message straight away
            _responseProcessor.ProcessResponse(response, token);
        }
    }

    public async Task SendRequestAsync(ClientWebSocketRequest request, CancellationToken cancellationToken)
    {
        var requestId = request.Id;
        var requestType = request.RequestType;

        using (_logger.NewScope(s => s.WebSocketSendOperation().RequestId(request.Id), true))
        {
            try
            {
                _logger.LogStartOperation("Starting sending {requestType} web socket request {requestId}", requestType,
                    requestId);

                var message = EncodeMessage(request.Message);

                await _requestLock.WaitAsync(cancellationToken).ConfigureAwait(false);
                try
                {
                    // The request lock serialises sends; cancellation of the wait or the send is
                    // logged below rather than rethrown.
                    await _socket!.SendAsync(message, WebSocketMessageType.Text, true, cancellationToken);
                }
                finally
                {
                    _requestLock.Release();
                }

                _logger.LogEndOperationSuccess("Send {requestType} web socket request {requestId} complete",
                    requestType, requestId);
            }
            catch (OperationCanceledException)
            {
                _logger.LogEndOperationWarning(
                    "Send {requestType} web socket request {requestId} cancelled",
                    requestType, requestId);
            }
            catch (Exception e)
            {
                _logger.LogEndOperationFailure(e, "Error sending {requestType} web socket request {requestId}",
                    requestType, requestId);
                // Other failures reach the caller after logging.
                throw;
            }
        }
    }

    private ArraySegment<byte> EncodeMessage(string requestString)
    {
        // The byte array converts implicitly into a segment covering the whole array.
        return Encoding.UTF8.GetBytes(requestString);
    }

    private void OnStateChanged(ClientWebSocketState value)
    {
        _logger.LogInformation("Web socket state updated: {webSocketState}", value);

        // Raised on the thread pool, so subscribers run apart from the caller, which may hold the
        // connection lock.
        Task.Run(() =>
        {
            StateChanged?.Invoke(this, value);
        });
    }

    private async Task DisconnectWithCommsFailureAsync()
    {
        _logger.LogWarning("Disconnecting web socket with comms failure");

        // Ensure run this on the thread - as we don't want to be disposing of the socket whilst attempting to send
        // If we need this to be non-blocking/allow bigger operation (e.g. shutdown in parallel), then disposal
        // should be taken out of here and be the responsibility of the thread that normally destroys connection
        await _connectionLock.RunAsync(EnsureDisconnectUnsafeAsync);
        // The failure outcome is reported only after the socket has been torn down.
        _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Failure);
    }

    private void DisconnectWithCommsFailureUnsafe()
    {
        _logger.LogWarning("Disconnecting web socket with comms failure");

        if (SocketNeedsDisconnected())
        {
            try
            {
                // Failure paths abort instead of closing, so no close handshake is awaited.
                _socket!.Abort();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error closing web socket");
            }
        }

        // Runs even when no socket was open, so the processor is stopped and the state always ends
        // as Disconnected.
        FinishDisconnect();

        _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Failure);
    }

    private Task DisconnectAsync()
    {
        return _connectionLock.RunAsync(EnsureDisconnectUnsafeAsync);
    }

    private async Task EnsureDisconnectUnsafeAsync()
    {
        if (SocketNeedsDisconnected())
        {
            if (!_disconnectCts.TryReset())
            {
                _disconnectCts.Dispose();
                _disconnectCts = new CancellationTokenSource();
            }
            // A graceful close gets three seconds; a timeout surfaces as TaskCanceledException and
            // the socket is aborted instead.
            _disconnectCts.CancelAfter(TimeSpan.FromSeconds(3));
            try
            {
                await _socket!.CloseAsync(WebSocketCloseStatus.NormalClosure, "Client disconnecting",
                    _disconnectCts.Token);
            }
            catch (TaskCanceledException)
            {
                _logger.LogWarning("Web socket closing timed out, aborting");
                _socket!.Abort();
            }
            catch (Exception e)
            {
                _logger.LogError(e, "Error closing web socket");
            }
        }

        FinishDisconnect();
    }

    private bool SocketNeedsDisconnected()
    {
        // Also claims the disconnect: setting Disconnecting makes a repeated disconnect skip
        // closing the socket again.
        if (State == ClientWebSocketState.Disconnecting || State == ClientWebSocketState.Disconnected)
        {
            return false;
        }

        _logger.LogInformation("Closing web socket");
        State = ClientWebSocketState.Disconnecting;
        return true;
    }

    private void FinishDisconnect()
    {
        // Every disconnect path ends here, disposing and clearing the socket and stopping response
        // processing.
        _socket?.Dispose();
        _socket = null;
        _responseProcessor.StopProcessing();
        State = ClientWebSocketState.Disconnected;
    }

    public Task ShutdownAsync()
    {
        // Allow race conditions to prevent retrigger of reconnect
        _statusManager.StatusChanged -= StatusManagerOnStatusChanged;

        // Unsubscribing before the disconnect keeps later status changes from starting a new
        // connect.
        return DisconnectAsync();
    }
}
