/*
 * Maintains the camera's notification socket. It opens the socket with the session token, then
 * starts a background loop that reassembles each message from fixed-size chunks, deserialises it
 * and raises NotificationReceived. Connect and disconnect bodies run one at a time through
 * _connectionLock, and _state is guarded by _stateLock. When the receive loop ends with an error,
 * it disconnects through the lost-connection path, which raises ConnectionLost. That is how
 * CameraService learns the socket has dropped. An explicit DisconnectAsync aborts the socket
 * without raising that event.
 */
using System.IO;
using System.Net.Security;
using System.Net.WebSockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Core.Camera.Services.Internal.Logging;
using Pelravel.Responder.Infrastructure.Comms.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Json;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraWebSocketService(
    ILogger<CameraWebSocketService> _logger,
    ICameraTokenSource _cameraTokenSource) : ICameraWebSocketService, IDisposable
{
    #region - Events -

    public event EventListener<WSNotificationBase, ICameraWebSocketService>? NotificationReceived;
    public event EventHandler? StateChanged;
    public event EventHandler? ConnectionLost;

    #endregion
    #region - Fields & Properties -

    /// <summary>
    /// Replaced on every connect and set to null by every disconnect.
    /// </summary>
    private ClientWebSocket? _clientWebSocket;
    private readonly SemaphoreSlim _connectionLock = new(initialCount: 1, maxCount: 1);
    private readonly object _stateLock = new();
    private CameraWebSocketState _state;

    public CameraWebSocketState State
    {
        get
        {
            lock (_stateLock)
            {
                return _state;
            }
        }
    }

    #endregion
    #region - Web Socket Connection -

    public async Task ConnectAsync(string webSocketUrl, CancellationToken cancellationToken)
    {
        await _connectionLock.RunAsync(() => ConnectUnsafeAsync(webSocketUrl, cancellationToken), cancellationToken);
    }

    private async Task ConnectUnsafeAsync(string webSocketUrl, CancellationToken cancellationToken)
    {
        // Returns without error when already connected or connecting, so a repeated connect is
        // harmless.
        if (State is CameraWebSocketState.Connected or CameraWebSocketState.Connecting)
        {
            return;
        }

        try
        {
            _logger.LogInformation("Connecting to the camera web socket");

            UpdateState(CameraWebSocketState.Connecting);

            var uri = new Uri(webSocketUrl);
            _clientWebSocket = new ClientWebSocket();

            // The handshake carries the token only if one exists, which is why CameraService
            // authenticates before it opens the socket.
            if (_cameraTokenSource.HasToken)
            {
                _clientWebSocket.Options.SetRequestHeader("Authorization", _cameraTokenSource.AuthToken);
            }

            _clientWebSocket.Options.RemoteCertificateValidationCallback = ValidateCertificate;

            using (_logger.NewScope(s => s.CameraDemo()))
            {
                await _clientWebSocket.ConnectAsync(uri, cancellationToken);

                UpdateState(CameraWebSocketState.Connected);
                _logger.LogInformation("Connected to the camera web socket");

                // Started without awaiting and with CancellationToken.None, so the loop outlives
                // this call and stops only when the socket closes, fails or is aborted.
                ReceiveAsync(_clientWebSocket, CancellationToken.None);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error connecting to the camera web socket");
            // On failure the socket is torn down without raising ConnectionLost, and the exception
            // is rethrown so the caller's connect fails.
            DisconnectUnsafe(lostConnection: false);
            throw;
        }
    }

    private async Task DisconnectWithFailureAsync(ClientWebSocket socket)
    {
        await _connectionLock.RunAsync(() =>
        {
            // lostConnection set to true makes DisconnectUnsafe raise ConnectionLost once the
            // state reaches Disconnected. Only the loop of the current socket may tear it down.
            if (ReferenceEquals(_clientWebSocket, socket))
            {
                DisconnectUnsafe(lostConnection: true);
            }
        });
    }

    public async Task DisconnectAsync()
    {
        await _connectionLock.RunAsync(() =>
        {
            DisconnectUnsafe(lostConnection: false);
        });
    }

    private void DisconnectUnsafe(bool lostConnection)
    {
        // Repeated or overlapping disconnects stop here. For example, DisconnectAsync aborts the
        // socket, the receive loop then fails and calls DisconnectWithFailureAsync, finds the
        // state already Disconnected, and raises no ConnectionLost.
        if (State is CameraWebSocketState.Disconnected or CameraWebSocketState.Disconnecting)
        {
            return;
        }

        try
        {
            _logger.LogInformation("Disconnecting the camera web socket");

            UpdateState(CameraWebSocketState.Disconnecting);
            // Abort drops the connection without a close handshake, which makes the pending
            // receive in the loop fail.
            _clientWebSocket!.Abort();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error disconnecting the camera web socket");
        }
        finally
        {
            _clientWebSocket = null;

            UpdateState(CameraWebSocketState.Disconnected);
            if (lostConnection)
            {
                ConnectionLost?.Invoke(this, EventArgs.Empty);
            }
        }
    }

    private bool ValidateCertificate(object sender, X509Certificate? certificate, X509Chain? chain, SslPolicyErrors sslPolicyErrors)
    {
        // A certificate is accepted only when the platform reports no SSL policy errors at all.
        return sslPolicyErrors == SslPolicyErrors.None;
    }

    #endregion
    #region - Receiving -

    private async Task ReceiveAsync(ClientWebSocket socket, CancellationToken token)
    {
        using var scope = _logger.NewScope(s => s.WebSocketReceiveOperation());
        try
        {
            _logger.LogStartOperation("Start receiving from the camera web socket");

            var isClosed = false;
            // One 2048-byte buffer is reused for every chunk, and each message is collected in its
            // own MemoryStream.
            var buffer = new ArraySegment<byte>(new byte[2048]);

            do
            {
                using var ms = new MemoryStream();

                WebSocketReceiveResult webSocketResult;
                do
                {
                    webSocketResult = await socket.ReceiveAsync(buffer, token);
                    // Only the Count bytes received in this chunk are appended. A 5000-byte
                    // message arrives as 2048, 2048 and 904 bytes and is joined into one 5000-byte
                    // stream.
                    await ms.WriteAsync(buffer.Array!, buffer.Offset, webSocketResult.Count, token);
                }
                while (webSocketResult.EndOfMessage is false && socket.State != WebSocketState.Aborted);

                switch (webSocketResult.MessageType)
                {
                    case WebSocketMessageType.Text:
                        await ProcessResponseAsync(ms, token);
                        break;

                    case WebSocketMessageType.Close:
                        isClosed = true;
                        // A Close frame that arrives while the state is still Connected was not
                        // started by this side. It is thrown so the generic catch treats it as a
                        // lost connection.
                        if (State is CameraWebSocketState.Connected)
                        {
                            throw new Exception("Camera web socket closed unexpectedly");
                        }

                        break;
                    default:
                        _logger.LogWarning("Web socket received non-text result: {webSocketResultMessageType}", webSocketResult.MessageType);
                        break;
                }
            }
            while (isClosed is false);
        }
        catch (OperationCanceledException)
        {
            _logger.LogEndOperationWarning("Camera web socket receive cancelled");
        }
        catch (WebSocketException e)
        {
            _logger.LogEndOperationFailure(e, "Camera web socket error receiving from web socket");
            // Both kinds of failure end with the lost-connection path, which CameraService turns
            // into an error disconnect.
            await DisconnectWithFailureAsync(socket);
        }
        catch (Exception e)
        {
            _logger.LogEndOperationFailure(e, "Error receiving from camera web socket");
            await DisconnectWithFailureAsync(socket);
        }
    }

    private async Task ProcessResponseAsync(System.IO.Stream ms, CancellationToken token)
    {
        // The writes left the stream's position at the end, so it is rewound before reading.
        ms.Seek(0, SeekOrigin.Begin);
        using var reader = new StreamReader(ms, Encoding.UTF8);

        var responseString = await reader.ReadToEndAsync(token);
        var notification = DeserializeNotification(responseString);
        if (notification is not null)
        {
            _logger.LogDebug("Parsed camera notification of type: {notificationType}", notification.GetType().Name);
            // Handlers run on the receive loop, and the next message is not read until they
            // return.
            NotificationReceived?.Invoke(this, notification);
        }
    }

    private WSNotificationBase? DeserializeNotification(string responseString)
    {
        WSNotificationBase? notification;
        try
        {
            _logger.LogDebug("Received camera notification:\n  {responseString}", responseString);
            // Two attempts are made, passing false and then true as the second argument. The log
            // text describes the retry as skipping required-property validation. If both attempts
            // fail, the result is null and the message is dropped.
            notification = JsonSerialize.DeserializeObject<WSNotificationBase>(responseString, false);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to deserialize camera notification {responseString} with required property validation. Retrying without validation.", responseString);

            try
            {
                notification = JsonSerialize.DeserializeObject<WSNotificationBase>(responseString, true);
            }
            catch (Exception e2)
            {
                _logger.LogWarning(e2, "Failed to deserialize camera notification {responseString} without required property validation.", responseString);
                notification = null;
            }
        }

        return notification;
    }

    #endregion
    #region - State Management -

    private void UpdateState(CameraWebSocketState newState)
    {
        var stateChanged = false;
        lock (_stateLock)
        {
            // Setting the current state again raises no StateChanged.
            if (_state != newState)
            {
                _state = newState;
                stateChanged = true;
            }
        }

        if (stateChanged)
        {
            RaiseStateChange();
        }
    }

    private void RaiseStateChange()
    {
        StateChanged?.Invoke(this, EventArgs.Empty);
    }

    #endregion
    #region - Dispose -

    public void Dispose()
    {
        // Starts an ordinary disconnect without awaiting it, so ConnectionLost is not raised.
        DisconnectAsync();
    }

    #endregion
}
