/*
 * Manages the camera connection from start to end by building sub-services that share one camera
 * context and driving them in a fixed order. The connect order is: authenticate, load the active
 * device, open the notification socket, log in, then initialise recordings. Any failure leaves the
 * state at DisconnectedWithError. Socket notifications are routed by type to the recording and
 * live-stream services, and complex ones trigger a follow-up fetch that runs inside the user
 * session. Token expiry and a lost socket both tear down through the same disconnect path as a
 * user unload, but they end in DisconnectedWithError instead of NotInitialized.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Camera.Services.Internal.Generated.SyriRioG3;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Util.Factory;

namespace Pelravel.Responder.Core.Camera.Services.Internal.Services;

public class CameraService : ICameraService, ISessionAware
{
    #region - Fields & Properties -

    public event EventHandler? StateChanged;

   private readonly ILogger<CameraService> _logger;
    private readonly ICameraContext _cameraContext;
    private readonly IFactory<ISyriRioG3Client> _clientFactory;

    private readonly CameraAuthenticationService _authService;
    private readonly CameraLoginService _loginService;
    private readonly ICameraWebSocketService _cameraWebSocketService;
    private readonly CameraDeviceService _deviceService;
    private readonly CameraLiveStreamService _liveStreamService;
    private readonly CameraRecordingService _recordingService;

    /// <summary>
    /// Read and written only under _stateLock. The public State getter reads it under the same
    /// lock.
    /// </summary>
    private CameraConnectionState _state;
    /// <summary>
    /// Set only when a connect attempt is accepted. Disconnect never clears it, so it still shows
    /// the last request afterwards.
    /// </summary>
    private CameraConnectionRequest _lastConnectionRequest;
    /// <summary>
    /// Connect and disconnect bodies, the methods suffixed Unsafe, are run through this semaphore's
    /// RunAsync so they don't overlap.
    /// </summary>
    private readonly SemaphoreSlim _connectionLock;
    /// <summary>
    /// A plain lock that is separate from the semaphore, so State can be read quickly while a long
    /// connect is still awaiting.
    /// </summary>
    private readonly object _stateLock = new();

    #endregion
    #region - Constructors -

    public CameraService(
        ILogger<CameraService> logger,
        IFactory<ISyriRioG3Client> clientFactory,
        ICameraWebSocketService cameraWebSocketService,
        ICameraContext cameraContext)
    {
        _connectionLock = new SemaphoreSlim(initialCount: 1, maxCount: 1);
        _logger = logger;
        _clientFactory = clientFactory;
        _cameraWebSocketService = cameraWebSocketService;
        _cameraContext = cameraContext;

        // Every sub-service gets the same context. Login, live-stream and recording also get the
        // device service so they can work against the active device.
        _authService = new CameraAuthenticationService(_cameraContext);
        _deviceService = new CameraDeviceService(_cameraContext);
        _loginService = new CameraLoginService(_cameraContext, _deviceService);
        _liveStreamService = new CameraLiveStreamService(_cameraContext, _deviceService);
        _recordingService = new CameraRecordingService(_cameraContext, _deviceService);

        // Subscribed once for the object's lifetime. Token expiry and socket loss both lead to
        // DisconnectWithErrorAsync.
        _cameraContext.TokenSource.TokenExpired += TokenSourceOnTokenExpired;
        _cameraWebSocketService.NotificationReceived += OnCameraWebSocketServiceOnNotificationReceived;
        _cameraWebSocketService.ConnectionLost += CameraWebSocketServiceOnConnectionLost;
    }

    #endregion
    #region - Services -

    public ICameraDeviceService DeviceService => _deviceService;

    public ICameraLiveStreamService LiveStreamService => _liveStreamService;

    public ICameraRecordingService RecordingService => _recordingService;

    #endregion
    #region - Public Methods -

    public CameraConnectionState State
    {
        get
        {
            lock (_stateLock)
            {
                return _state;
            }
        }
    }

    public CameraConnectionRequest LastConnectionRequest
    {
        get
        {
            lock (_stateLock)
            {
                return _lastConnectionRequest;
            }
        }
    }

    public async Task ConnectAsync(CameraConnectionRequest connectionRequest, CancellationToken cancellationToken)
    {
        // The token both cancels the wait for the lock and is passed into the connect steps.
        await _connectionLock.RunAsync(() => ConnectUnsafeAsync(connectionRequest, cancellationToken), cancellationToken);
    }

    private async Task ConnectUnsafeAsync(CameraConnectionRequest connectionRequest, CancellationToken cancellationToken)
    {
        try
        {
            _logger.LogInformation("Connecting to camera service");

            // Only NotInitialized or DisconnectedWithError may start a connect. A call made while
            // Connecting or Connected returns quietly without throwing.
            if (TryTransitionToConnecting(connectionRequest) is false)
            {
                _logger.LogWarning("Camera is already connected or in the process of connecting");
                return;
            }

            var (serviceUrl, webSocketUrl) = connectionRequest.HostOrServiceUrl.GenerateUrls();
            _logger.LogInformation("Camera service URL: {serviceUrl}", serviceUrl);
            _logger.LogInformation("Camera WebSocket URL: {webSocketUrl}", webSocketUrl);

            // The sub-services receive only the context, so the client has to be stored there
            // before any of the steps below run.
            _cameraContext.Client = CreateClient(serviceUrl);

            // The order matters. Authentication comes first so the token source holds the token
            // that the socket adds as its Authorization header. The device is loaded before the
            // socket opens because device notifications look up the active device's Id.
            await _authService.AuthenticateAsync(connectionRequest, cancellationToken);
            await _deviceService.LoadActiveDeviceAsync(cancellationToken);
            await _cameraWebSocketService.ConnectAsync(webSocketUrl, cancellationToken);
            await _loginService.LoginAsync(cancellationToken);
            await _recordingService.InitializeAsync(cancellationToken);

            TransitionToState(CameraConnectionState.Connected);
            _logger.LogInformation("Connected to camera service");
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error connecting to camera service");
            try
            {
                await _cameraWebSocketService.DisconnectAsync();
            }
            catch (Exception disconnectException)
            {
                _logger.LogError(disconnectException, "Error disconnecting the camera WebSocket");
            }
            _deviceService.Unload();
            _authService.Unload();
            _cameraContext.Client = null;
            // DisconnectedWithError is one of the states TryTransitionToConnecting accepts, so a
            // caller can retry ConnectAsync.
            TransitionToState(CameraConnectionState.DisconnectedWithError);
        }
    }

    public string GetCurrentAuthToken()
    {
        // After expiry this is null, because CameraTokenSource.NotifyTokenExpired clears the token
        // before raising TokenExpired.
        return _cameraContext.TokenSource.AuthToken;
    }

    #endregion
    #region - Web Socket Notification Handling -

    /// <summary>
    /// Runs on the socket's receive loop. Types not matched here are ignored.
    /// </summary>
    private void OnCameraWebSocketServiceOnNotificationReceived(
        ICameraWebSocketService service,
        WSNotificationBase notification)
    {
        if (notification is WSNotificationComplex complexNotification)
        {
            HandleComplexNotification(complexNotification);
        }
        else if (notification is WSNotificationRecordingStatusUpdate recordingStatusUpdate)
        {
            _recordingService.NotifyRecordingStatusUpdate(recordingStatusUpdate);
        }
        else if (notification is WSNotificationLiveviewStatusUpdate liveviewStatusUpdate)
        {
            _liveStreamService.NotifyLiveStreamUpdate(liveviewStatusUpdate);
        }
    }

    private void HandleComplexNotification(WSNotificationComplex complexNotification)
    {
        // Device notifications, a null category and any unknown category all share one branch.
        // NT_Sys and NT_Cfg are dropped.
        switch (complexNotification.Category)
        {
            case null:
            case WSCategoryComplexEnum.NT_Dev:
            default:
            {
                // The fetch is handed to the session service along with the cancellation token it
                // supplies, so this handler returns without awaiting.
                _cameraContext.UserSessionService.FireAndForgetInSession(
                    cancellationToken => HandleDeviceNotificationAsync(complexNotification, cancellationToken));
                break;
            }
            
            case WSCategoryComplexEnum.NT_Login:
            {
                _cameraContext.UserSessionService.FireAndForgetInSession(
                    cancellationToken => _loginService.NotifyLoginEventAsync(cancellationToken));
                break;
            }

            case WSCategoryComplexEnum.NT_Sys:
            case WSCategoryComplexEnum.NT_Cfg:
                break;
        }
    }

    /// <summary>
    /// A notification carries only an id, so the full payload is fetched using the active device's
    /// Id. Errors, including a missing active device, are logged and not rethrown, because no
    /// caller awaits this method.
    /// </summary>
    private async Task HandleDeviceNotificationAsync(WSNotificationComplex complexNotification, CancellationToken cancellationToken)
    {
        try
        {
            var deviceNotificationResult = await _cameraContext.Client.GetDeviceNotificationByIdAsync(_deviceService.ActiveDevice!.Id, complexNotification.NotificationId, cancellationToken);
            if (deviceNotificationResult.Result is DeviceNotificationEventUpdated eventUpdated)
            {
                _recordingService.NotifyEventUpdated(eventUpdated);
            }
            else if (deviceNotificationResult.Result is DeviceNotificationEventsListUpdated eventsListUpdated)
            {
                await _recordingService.NotifyEventListUpdatedAsync(eventsListUpdated, cancellationToken);
            }
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error handling device notification");
        }
    }

    #endregion
    #region - Token Expiration -

    private void TokenSourceOnTokenExpired(object? sender, EventArgs e)
    {
        // Called from a synchronous handler without awaiting. The work still waits for
        // _connectionLock, so it runs after any connect that is in progress.
        DisconnectWithErrorAsync();
    }

    #endregion
    #region - Web Socket Connection -

    private void CameraWebSocketServiceOnConnectionLost(object? sender, EventArgs e)
    {
        DisconnectWithErrorAsync();
    }

    #endregion
    #region - State Management -

    /// <summary>
    /// The check and the update happen together under the lock, so two concurrent callers cannot
    /// both start connecting. StateChanged is raised after the lock is released.
    /// </summary>
    private bool TryTransitionToConnecting(CameraConnectionRequest connectionRequest)
    {
        var connecting = false;

        lock (_stateLock)
        {
            if (_state is CameraConnectionState.NotInitialized or CameraConnectionState.DisconnectedWithError)
            {
                _state = CameraConnectionState.Connecting;
                _lastConnectionRequest = connectionRequest;
                connecting = true;
            }
        }

        if (connecting)
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        return connecting;
    }

    private void TransitionToState(CameraConnectionState newState)
    {
        var changed = false;

        lock (_stateLock)
        {
            // Setting the current state again does nothing and raises no event.
            if (_state != newState)
            {
                _state = newState;
                _logger.LogInformation("Camera connection state updated: {newState}", newState);
                changed = true;
            }
        }

        if (changed)
        {
            StateChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    #endregion
    #region - Generated Client -

    private ISyriRioG3Client CreateClient(string serviceUrl)
    {
        var client = _clientFactory.Create();

        // Only the concrete generated client gets BaseUrl set. Other implementations from the
        // factory are returned unchanged.
        if (client is SyriRioG3Client g3Client)
        {
            g3Client.BaseUrl = serviceUrl;
        }

        return client;
    }

    #endregion
    #region - Disconnect -

    public async Task UnloadAsync()
    {
        // A user-requested unload ends in NotInitialized, which allows a later ConnectAsync.
        await DisconnectAsync();
    }

    private async Task DisconnectAsync()
    {
        await _connectionLock.RunAsync(() => DisconnectUnsafeAsync(CameraConnectionState.NotInitialized));
    }

    private async Task DisconnectWithErrorAsync()
    {
        await _connectionLock.RunAsync(() => DisconnectUnsafeAsync(CameraConnectionState.DisconnectedWithError));
    }

    private async Task DisconnectUnsafeAsync(CameraConnectionState disconnectState)
    {
        // When IsDisconnectedState is true for the current state, nothing is torn down again. This
        // absorbs a second trigger, for example a socket loss reported right after token expiry.
        if (State.IsDisconnectedState())
        {
            return;
        }

        try
        {
            // This intermediate state is set for error-driven disconnects as well.
            TransitionToState(CameraConnectionState.DisconnectingUserRequested);

            // Each step is awaited in turn. The first exception skips the remaining steps, but the
            // finally block still runs.
            await _loginService.LogoutAsync();
            await _cameraWebSocketService.DisconnectAsync();
            await _liveStreamService.UnloadAsync();
            await _recordingService.UnloadAsync();
        }
        catch (Exception e)
        {
            _logger.LogError(e, "Error disconnecting the camera service");
        }
        finally
        {
            // Always runs, so the device, the authentication and the client are cleared, and the
            // target state is reached, even if teardown threw.
            _deviceService.Unload();
            _authService.Unload();

            _cameraContext.Client = null;

            TransitionToState(disconnectState);
        }
    }

    #endregion
}
