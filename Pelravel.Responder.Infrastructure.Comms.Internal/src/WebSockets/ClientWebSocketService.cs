/*
 * Keeps one authenticated client web socket whose connection follows the shared comms status: a
 * status of Connected connects, and any other status disconnects. All connect and disconnect work runs
 * under one connection lock, and the methods ending in Unsafe assume the caller already holds it.
 * A successful connect starts the response processor and a background receive loop, which
 * assembles frames into messages and passes text messages on. If the server closes an active
 * connection, the loop reconnects; if receiving fails, it disconnects and reports a network
 * failure. A separate request lock serialises sends, and each backoff reconnect takes one wait
 * from an enumerator that only ResetBackOff restarts.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Infrastructure.Comms.Backoff;
using Pelravel.Responder.Infrastructure.Comms.Http;
using Pelravel.Responder.Infrastructure.Comms.Identity;
using Pelravel.Responder.Infrastructure.Comms.Internal.Http;
using Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets.WebSocket;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Comms.WebSocket;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Messages;
using Pelravel.Responder.Infrastructure.Comms.WebSocket.Processor;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Cancellation;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;

namespace Pelravel.Responder.Infrastructure.Comms.Internal.WebSockets;

public class ClientWebSocketService :
    IClientWebSocketService,
    IClientWebSocketStateService,
    IShutdownAware,
    IDisposable
{
    public event EventHandler<ClientWebSocketState>? StateChanged;

    /// <summary>
    /// Reused timeout source for a graceful close; it is reset before each close, so the
    /// three-second limit applies to each attempt separately.
    /// </summary>
    private ResettableCancellationTokenSource _disconnectCts = new();

    private readonly ILogger<ClientWebSocketService> _logger;
    private readonly IBaseAddressSource _baseAddressSource;
    private readonly IUserTokensSource _tokenSource;
    private readonly IDeviceService _deviceService;
    private readonly ICommsStatusManager _statusManager;
    private readonly IClientWebSocketResponseProcessor _responseProcessor;
    private readonly IUserSessionService _sessionService;
    private readonly ITimeProvider _timeProvider;
    private readonly IFactory<IClientWebSocket> _socketFactory;
    /// <summary>
    /// Serialises sends, because a ClientWebSocket allows only one outstanding SendAsync at a time.
    /// </summary>
    private readonly SemaphoreSlim _requestLock;
    /// <summary>
    /// Guards _socket and State transitions for connect, reconnect and disconnect.
    /// </summary>
    private readonly SemaphoreSlim _connectionLock;
    private readonly IBackoffStrategy _reconnectBackoffStrategy;

    private IClientWebSocket? _socket;
    /// <summary>
    /// Current position in the backoff sequence. Each backoff connect uses up one interval, and
    /// once the sequence is exhausted no backoff connect is attempted until ResetBackOff runs.
    /// </summary>
    private IEnumerator<TimeSpan>? _reconnectIntervalEnumerator;

    public ClientWebSocketService(
        ILogger<ClientWebSocketService> logger,
        IBaseAddressSource baseAddressSource,
        IUserTokensSource tokenSource,
        IDeviceService deviceService,
        ICommsStatusManager statusManager,
        IClientWebSocketResponseProcessor responseProcessor,
        IUserSessionService sessionService,
        IOptions<WebSocketSettings> settingsOptions,
        ITimeProvider timeProvider,
        IFactory<IClientWebSocket> socketFactory)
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
        _socketFactory = socketFactory;
        _reconnectBackoffStrategy = settingsOptions.Value.ReconnectBackoffStrategy;
        // Sets up the enumerator before any connect can happen, because GetNextInterval
        // dereferences it without a null check.
        ResetBackOff();
        // Every later status change re-evaluates the connection. ShutdownAsync removes this
        // subscription.
        _statusManager.StatusChanged += StatusManagerOnStatusChanged;
    }

    private ClientWebSocketState _state;

    public ClientWebSocketState State
    {
        get => _state;
        // StateChanged is raised only on a real change. For example, when FinishDisconnect assigns
        // Disconnected twice in a row, subscribers hear about it once.
        private set
        {
            var currentValue = _state;
            if (!Equals(currentValue, value))
            {
                _state = value;
                OnStateChanged(value);
            }
        }
    }

    /// <summary>
    /// First tears down any current socket, then waits the next backoff interval inside a user
    /// session before connecting. The connection lock is held for the whole sequence, including the
    /// wait, so status-driven connects queue behind it.
    /// </summary>
    public async Task ReconnectWithBackOffAsync()
    {
        await _connectionLock.RunAsync(ReconnectWithBackOffUnsafeAsync);
    }

    public void ResetBackOff()
    {
        // Starts a fresh enumeration, so the next backoff attempt uses the strategy's first
        // interval again.
        _reconnectIntervalEnumerator = _reconnectBackoffStrategy.GetIntervals().GetEnumerator();
    }

    private async Task ReconnectWithBackOffUnsafeAsync()
    {
        await EnsureDisconnectUnsafeAsync();
        await _sessionService.RunInSessionAsync(ConnectWithBackoffUnsafeAsync, false);
    }

    private async Task ConnectWithBackoffUnsafeAsync(CancellationToken cancellationToken)
    {
        // Example: with intervals of 1s, 2s and 4s, the first three calls wait 1s, 2s and 4s
        // before connecting. A fourth call logs the warning and does not connect.
        var interval = GetNextInterval();
        if (interval != null)
        {
            _logger.LogInformation("Websocket waiting {backOffInterval} before connecting", interval);
            await _timeProvider.Delay(interval.Value, cancellationToken);
            await ConnectUnsafeAsync(cancellationToken);
        }
        else
        {
            _logger.LogWarning("Websocket not attempting connect as end of backoff intervals reached");
        }
    }

    private TimeSpan? GetNextInterval()
    {
        // MoveNext returns false once the strategy has no more intervals; the null returned then
        // tells the caller to stop.
        if (!_reconnectIntervalEnumerator!.MoveNext())
        {
            return null;
        }

        return _reconnectIntervalEnumerator.Current;
    }

    /// <summary>
    /// Handler for comms status changes. Each change is applied under the connection lock, and it
    /// reads the status current at that moment rather than the event arguments, so rapid changes
    /// settle on the latest status.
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
        // Disconnecting first matters because ConnectUnsafeAsync skips the Connecting and
        // Connected states; without it, no new socket would be opened.
        await EnsureDisconnectUnsafeAsync();
        await UpdateFromCommsStateUnsafeAsync();
    }

    private async Task UpdateFromCommsStateUnsafeAsync()
    {
        var commsStatus = _statusManager.Status;
        if (commsStatus == CommsStatus.Connected)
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
            // Connection errors are logged and absorbed here, so they do not propagate out of
            // status-change handling.
            await _sessionService.RunInSessionAsync(ConnectUnsafeAsync, false);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error connecting to web socket in session");
        }
    }

    private async Task ConnectUnsafeAsync(CancellationToken cancellationToken)
    {
        // Prevents overlapping connects: while the state is Connecting or Connected, a second call
        // does nothing.
        if (State is not (ClientWebSocketState.Connecting or ClientWebSocketState.Connected))
        {
            State = ClientWebSocketState.Connecting;
            bool connected;
            try
            {
                connected = await TryConnectUnsafe(cancellationToken);
            }
            catch
            {
                FinishDisconnect();
                throw;
            }
            if (connected)
            {
                // Receiving starts only after a successful connect, because the receive loop reads
                // the _socket just created.
                StartProcessingResponses(cancellationToken);
            }
        }
    }

    private async Task<bool> TryConnectUnsafe(CancellationToken cancellationToken)
    {
        var userTokens = await _tokenSource.GetTokens(cancellationToken);
        var successfullyConnected = false;

        using var
            scope = _logger.NewScope(s => s.WebSocketConnectOperation().UserTokens(userTokens));
        {
            try
            {
                var deviceInfo =
                    await _deviceService.GetDeviceInfoAsync(cancellationToken);

                _logger.LogStartOperation(
                    "Connecting to web socket with access token: {tokenCorrelationId}",
                    userTokens.CorrelationId);

                // Creates a new socket for each attempt, because a client web socket instance can
                // be connected only once.
                _socket = _socketFactory.Create();
                // Headers must be set before ConnectAsync. The device id header is sent empty when
                // the device has no id.
                _socket.Options.SetRequestHeader("Authorization", "Bearer " + userTokens.AccessToken);
                _socket.Options.SetRequestHeader("deviceId", deviceInfo.Id ?? "");
                _socket.Options.KeepAliveInterval = TimeSpan.FromSeconds(30);
                var baseAddress =
                    _baseAddressSource.GetBaseAddress<IClientWebSocketService>();
                await _socket.ConnectAsync(baseAddress, cancellationToken);
                // A successful handshake is reported to the status manager as a comms success
                // before the cancellation check below.
                _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Success);

                // If cancellation arrived during the connect, State is not set to Connected; the
                // catch below logs it, and successfullyConnected stays false.
                cancellationToken.ThrowIfCancellationRequested();
                State = ClientWebSocketState.Connected;
                _logger.LogEndOperationSuccess("Connected to web socket");
                successfullyConnected = true;
            }
            catch (OperationCanceledException)
            {
                _logger.LogEndOperationWarning("Connection to web socket cancelled");
                _socket?.Abort();
                FinishDisconnect();
            }
            catch (WebSocketException ex)
                when (ex is { WebSocketErrorCode: WebSocketError.NotAWebSocket } && ex.Message.Contains("401"))
            {
                // A handshake rejected as not a web socket, with 401 in the message, is treated as
                // an authentication failure. The token source is told the access token failed, and
                // then the usual failure disconnect follows.
                _logger.LogEndOperationFailure(ex, "Error connecting to web socket.  Marking access token as invalid");
                userTokens.NotifyAuthenticationFailure();
                // The connect path already holds the connection lock here, so the non-locking
                // disconnect is used.
                DisconnectWithCommsFailureUnsafe();
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error connecting to web socket");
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
            // The receive loop runs in the background with the socket passed in, so a later
            // reassignment of _socket does not change which socket this loop reads.
            _sessionService.FireAndForgetInSession(token => ReceiveAsync(_socket!, token), cancellationToken, false);
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error starting web socket processing");
            DisconnectWithCommsFailureUnsafe();
        }
    }

    private async Task ReceiveAsync(IClientWebSocket socket, CancellationToken token)
    {
        var requireReconnect = false;

        using var
            scope = _logger.NewScope(s => s.WebSocketReceiveOperation());
        {
            try
            {
                _logger.LogStartOperation("Start receiving from web socket");
                bool isClosed = false;
                // Reads in 2048-byte chunks and joins them in the memory stream. Example: a
                // 5000-byte message arrives as reads of 2048, 2048 and 904 bytes, with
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
                            await ProcessResponseAsync(ms, token);
                            break;
                        case WebSocketMessageType.Close:
                            isClosed = true;
                            // Reconnects only if the server closed an active connection. A close
                            // that arrives during the client's own disconnect sees Disconnecting
                            // or Disconnected, so no reconnect follows.
                            requireReconnect = State == ClientWebSocketState.Connected;
                            _logger.LogEndOperationWarning(
                                "Web socket closed, require reconnect {requireReconnect}: {webSocketCloseStatus} - {webSocketCloseStatusDescription}.",
                                requireReconnect,
                                result.CloseStatus, result.CloseStatusDescription);
                            break;
                        // Binary frames are logged and otherwise ignored.
                        default:
                            _logger.LogWarning(
                                "Web socket received non-text result: {webSocketResultMessageType}",
                                result.MessageType);
                            break;
                    }
                } while (!isClosed);
            }
            catch (OperationCanceledException)
            {
                _logger.LogEndOperationWarning("Web socket receive cancelled");
            }
            catch (WebSocketException wsEx)
            {
                _logger.LogEndOperationFailure(wsEx, "Web socket error receiving from web socket");
                // This loop runs outside the connection lock, so the locking disconnect is used
                // here.
                await DisconnectWithCommsFailureAsync();
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error receiving from web socket");
                await DisconnectWithCommsFailureAsync();
            }
        }

        // The reconnect runs after the logging scope ends and goes through the locked path, where
        // the comms status decides whether a connection is made.
        if (requireReconnect)
        {
            await ReconnectAsync();
        }
    }

    private async Task ProcessResponseAsync(Stream ms, CancellationToken token)
    {
        // After writing, the stream position sits at the end, so it must be rewound before
        // reading.
        ms.Seek(0, SeekOrigin.Begin);
        using var reader = new StreamReader(ms, Encoding.UTF8);
        var responseString = await reader.ReadToEndAsync();
        var response = new ClientWebSocketResponse(responseString);

        using var scope = _logger.NewScope(s => s.AddWebSocketResponseDetails(response));
        {
            _logger.LogInformation("Received web socket response, queued for processing {webSocketResponseId}",
                response.Id);
            // ProcessResponse is not awaited; the response is handed to the processor together
            // with the receive token.
            _responseProcessor.ProcessResponse(response, token);
        }
    }

    public async Task SendRequestAsync(ClientWebSocketRequest request, CancellationToken cancellationToken)
    {
        var requestId = request.Id;
        var requestType = request.RequestType;

        using var scope = _logger.NewScope(s => s.WebSocketSendOperation().RequestId(request.Id));
        {
            try
            {
                _logger.LogStartOperation(
                    "Starting sending {requestType} web socket request {requestId}",
                    requestType, requestId);

                // The message is encoded before the lock is taken, so the lock is held only for
                // the send itself.
                var message = EncodeMessage(request.Message);

                await _requestLock.WaitAsync(cancellationToken).ConfigureAwait(false);
                try
                {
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
                _logger.LogEndOperationWarning("Send {requestType} web socket request {requestId} cancelled", requestType,
                    requestId);
            }
            catch (Exception ex)
            {
                _logger.LogEndOperationFailure(ex, "Error sending {requestType} web socket request {requestId}",
                    requestType, requestId);
                // Cancellation is logged and the method returns normally, but any other failure
                // reaches the caller after logging.
                throw;
            }
        }
    }

    private ArraySegment<byte> EncodeMessage(string requestString)
    {
        return Encoding.UTF8.GetBytes(requestString);
    }

    private void OnStateChanged(ClientWebSocketState value)
    {
        _logger.LogInformation("Web socket state updated: {webSocketState}", value);
        // StateChanged is raised on the thread pool, so subscribers run apart from the caller,
        // which may hold the connection lock.
        Task.Run(() => StateChanged?.Invoke(this, value));
    }

    private async Task DisconnectWithCommsFailureAsync()
    {
        _logger.LogWarning("Disconnecting web socket with comms failure");
        // Takes the lock itself, unlike DisconnectWithCommsFailureUnsafe, for callers that run
        // outside it, such as the receive loop.
        await _connectionLock.RunAsync(EnsureDisconnectUnsafeAsync);
        _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);
    }

    private void DisconnectWithCommsFailureUnsafe()
    {
        _logger.LogWarning("Disconnecting web socket with comms failure");
        if (SocketNeedsDisconnected())
        {
            try
            {
                // Failure paths abort the socket instead of closing it, so no close handshake is
                // awaited.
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
        _statusManager.NotifyCommsOperationOutcome(CommsOperationOutcome.Error);
    }

    private Task DisconnectAsync()
    {
        return _connectionLock.RunAsync(EnsureDisconnectUnsafeAsync);
    }

    private async Task EnsureDisconnectUnsafeAsync()
    {
        if (SocketNeedsDisconnected())
        {
            _disconnectCts.Reset();
            // A graceful close gets three seconds. If it times out, the cancellation arrives as
            // TaskCanceledException and the socket is aborted instead.
            _disconnectCts.CancelAfter(TimeSpan.FromSeconds(3));
            try
            {
                await _socket!
                    .CloseAsync(WebSocketCloseStatus.NormalClosure, "Client disconnecting", _disconnectCts.Token);
            }
            catch (TaskCanceledException)
            {
                _logger.LogWarning("Web socket closing timed out, aborting");
                _socket!.Abort();
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Error closing web socket");
            }
        }

        FinishDisconnect();
    }

    private bool SocketNeedsDisconnected()
    {
        // Also claims the disconnect: setting State to Disconnecting makes a repeated or
        // concurrent disconnect see that state and skip closing the socket again.
        if (State is ClientWebSocketState.Disconnecting or ClientWebSocketState.Disconnected)
        {
            return false;
        }

        _logger.LogInformation("Closing web socket");
        State = ClientWebSocketState.Disconnecting;
        return true;
    }

    private void FinishDisconnect()
    {
        // Every disconnect path ends here, clearing the socket and stopping response processing.
        _socket = null;
        _responseProcessor.StopProcessing();
        State = ClientWebSocketState.Disconnected;
    }

    public Task ShutdownAsync()
    {
        // Unsubscribes first, so later status changes no longer trigger connects after the
        // disconnect.
        _statusManager.StatusChanged -= StatusManagerOnStatusChanged;
        return DisconnectAsync();
    }
    
    public void Dispose()
    {
        // Dispose does not close the socket; ShutdownAsync is the method that disconnects.
        _disconnectCts?.Cancel();
        _disconnectCts?.Dispose();
        _disconnectCts = null!;
        _requestLock?.Dispose();
        _connectionLock?.Dispose();
        _reconnectIntervalEnumerator?.Dispose();
    }
}
