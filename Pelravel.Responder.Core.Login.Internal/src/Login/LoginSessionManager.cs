/*
 * Runs the steps that start, refresh and end a signed-in user's session, and turns detected
 * inactivity into a SessionLocked event. Starting sets the logging identity, starts the session,
 * loads per-user storage, notifies listeners and starts inactivity detection. It then requests
 * device setup and checks access, where a forbidden API response or a failed access check becomes
 * PermissionDeniedException. Server provisioning runs in the background while user provisioning is
 * awaited, and only afterwards does it get its deadline. Ending reverses these steps, and
 * refreshing repeats the device, access, connection and provisioning checks without restarting the
 * session or its storage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Internal.Authentication;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.UserProvisioning;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Infrastructure.Comms.GatewayResponse;
using Pelravel.Responder.Core.Configuration.Device;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Storage.Manager;

namespace Pelravel.Responder.Core.Login.Internal.Login;

/// <summary>
/// Manages the current login session
/// </summary>
public class LoginSessionManager : ILoginSessionManager
{
    /// <summary>
    /// Detects when the login session has been locked
    /// </summary>
    public event EventHandler SessionLocked;

    private readonly IAuthenticationService _authenticationService;
    private readonly ILogger<LoginSessionManager> _logger;
    private readonly IStorageManager _storageManager;
    private readonly IUserSessionService _sessionService;
    private readonly ICommsStatusManager _statusManager;
    private readonly IInactivityDetectionService _inactivityDetectionService;
    private readonly ISessionAwareNotifier _sessionAwareNotifier;
    private readonly ILoginAccessService _loginAccessService;
    private readonly IServerProvisioningService _serverProvisioningService;
    private readonly IUserProvisioningChecker _userProvisioningChecker;
    private readonly ITimeProvider _timeProvider;
    private readonly IDeviceService _deviceService;
    private readonly TimeSpan _serverProvisioningTimeout;

    public LoginSessionManager(
        IAuthenticationService authenticationService,
        ILogger<LoginSessionManager> logger,
        IStorageManager storageManager,
        IUserSessionService sessionService,
        ICommsStatusManager statusManager,
        IInactivityDetectionService inactivityDetectionService,
        ISessionAwareNotifier sessionAwareNotifier,
        ILoginAccessService loginAccessService,
        IServerProvisioningService serverProvisioningService,
        IUserProvisioningChecker userProvisioningChecker,
        IOptions<LoginSettings> loginSettings,
        ITimeProvider timeProvider,
        IDeviceService deviceService)
    {
        _authenticationService = authenticationService;
        _logger = logger;
        _storageManager = storageManager;
        _sessionService = sessionService;
        _statusManager = statusManager;
        _inactivityDetectionService = inactivityDetectionService;
        _sessionAwareNotifier = sessionAwareNotifier;
        _loginAccessService = loginAccessService;
        _serverProvisioningService = serverProvisioningService;
        _userProvisioningChecker = userProvisioningChecker;
        _timeProvider = timeProvider;
        _deviceService = deviceService;
        // Parsed once here with XmlConvert from an ISO 8601 duration string, for example "PT2M"
        // gives two minutes; a malformed value throws, so construction fails.
        _serverProvisioningTimeout = loginSettings.Value.ProvisioningTimeout;

        // Any inactivity, whether the timer elapsing or a forced one, reaches SessionLocked
        // through this handler.
        _inactivityDetectionService.InactivityDetected += InactivityDetectionServiceOnInactivityDetected;
    }

    private void InactivityDetectionServiceOnInactivityDetected(object sender, EventArgs e)
    {
        // Stops the periodic timer first so it cannot raise repeated locks while the session is
        // locked; detection resumes when a start or refresh calls StartDetecting again.
        _inactivityDetectionService.StopDetecting();
        SessionLocked?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Start a new login session
    /// </summary>
    /// <param name="updateLoginState">Called when the login state is updated</param>
    /// <param name="requestPermissions">Should the login permission be requested</param>
    /// <param name="cancellationToken">Used for cancelling login, and passed to login steps</param>
    /// <returns>async task</returns>
    /// <exception cref="OperationCanceledException">The login attempt has been cancelled</exception>
    /// <exception cref="PermissionDeniedException">Login failed because the user is not permitted to access the spec</exception>
    public async Task StartNewLoginSessionAsync(
        Action<LoginState> updateLoginState,
        bool requestPermissions,
        CancellationToken cancellationToken)
    {
        // Runs first so log entries from every later step carry the user's name, agency and id; it
        // reads the authentication service's User, which must already be set.
        InitialiseGlobalLoggingVariables();

        await _sessionService.StartSessionAsync();

        // Storage is loaded per user, keyed by the user's agency and id.
        await LoadStorageAsync();

        // The first cancellation check comes only after the session and storage have started, so a
        // cancel seen here leaves them in place; EndLoginSessionAsync is what undoes them.
        cancellationToken.ThrowIfCancellationRequested();

        _sessionAwareNotifier.NotifySessionStarted();

        _inactivityDetectionService.StartDetecting();

        // canSkip is the inverse of requestPermissions: when permissions are explicitly requested,
        // device setup may not be skipped.
        await RequestDeviceSetupAsync(!requestPermissions);

        await CheckAuthorisationAsync(requestPermissions);

        cancellationToken.ThrowIfCancellationRequested();

        _statusManager.CheckConnection();

        // Kick off server provisioning on each new login, set a time period
        // after which it must finish
        using var serverProvisioningTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        // The deadline is fixed before user provisioning starts, so time spent waiting there
        // counts against it; with a 5 minute timeout and 3 minutes of user provisioning, server
        // provisioning has about 2 minutes left.
        var serverProvisioningTimeoutEnd = _timeProvider.GetLocalNow().DateTime + _serverProvisioningTimeout;
        // Not awaited yet, so server provisioning runs alongside user provisioning; the linked
        // source also cancels if the login token is cancelled.
        var serverProvisioningTask = _serverProvisioningService.FinishProvisioningAsync(serverProvisioningTokenSource.Token);

        await CheckProvisioningAsync(updateLoginState, cancellationToken);

        // The deadline is applied only after user provisioning has finished, so server
        // provisioning is never cut short while the user is still being provisioned.
        serverProvisioningTokenSource.CancelAt(serverProvisioningTimeoutEnd);
        // Awaiting passes any failure or cancellation from server provisioning on to the caller;
        // the using declaration disposes the linked source only after this await.
        await serverProvisioningTask;
    }

    /// <summary>
    /// Turns a device setup failure whose inner exception is an HTTP 403 ApiException into
    /// PermissionDeniedException carrying the agencies from the setup error; every other failure
    /// propagates unchanged.
    /// </summary>
    private async Task RequestDeviceSetupAsync(bool canSkip)
    {
        try
        {
            await _deviceService.RequestDeviceSetupAsync(canSkip);
        }
        catch (DeviceSetupException e) when (e.InnerException is ApiException
                                             {
                                                 StatusCode: System.Net.HttpStatusCode.Forbidden,
                                             } apiException)
        {
            throw new PermissionDeniedException("User not authorised", e.AllowedAgencies, _loginAccessService.ErrorCode);
        }
    }

    private async Task CheckAuthorisationAsync(bool requestPermissions)
    {
        // If the user is not authorised already and a permission check hasn't been requested, then request one
        if (requestPermissions || !_loginAccessService.IsAuthorised)
        {
            try
            {
                await _loginAccessService.RequestPermissionsAsync();
            }
            catch (Exception e)
            {
                // The original exception is logged here because the PermissionCheckException
                // thrown in its place does not carry it.
                _logger.LogError(e, "Unable to check user permissions");
                throw new PermissionCheckException("Unable to check user permissions");
            }
        }

        // If the user is not authorised somehow even after a cached or new check, they don't have permissions
        if (!_loginAccessService.IsAuthorised)
        {
            // The available agencies and the error code travel with the exception so the caller
            // can report why access was refused.
            throw new PermissionDeniedException("User not authorised", _loginAccessService.AvailableAgencies,
                _loginAccessService.ErrorCode);
        }
    }

    private async Task CheckProvisioningAsync(Action<LoginState> updateLoginState, CancellationToken cancellationToken)
    {
        // Do user provisioning if required, updating the login state while waiting for it to complete
        if (await _userProvisioningChecker.RequireUserProvisioningAsync())
        {
            // updateLoginState is called only when provisioning is required, once before the wait
            // and once after it; a cancelled wait throws before LoggingIn is reported.
            updateLoginState(LoginState.UserProvisioning);
            await _userProvisioningChecker.WaitUntilUserProvisioningCompleteAsync(cancellationToken);
            updateLoginState(LoginState.LoggingIn);
        }
    }

    private void InitialiseGlobalLoggingVariables()
    {
        GlobalLoggingVariables.Username = _authenticationService.User.Username;
        GlobalLoggingVariables.Agency = _authenticationService.User.Agency;
        GlobalLoggingVariables.Oid = _authenticationService.User.Id;
    }

    private async Task LoadStorageAsync()
    {
        _logger.LogInformation("Loading storage components");
        var user = _authenticationService.User;
        await _storageManager.LoadSessionStorageAsync(user.Agency, user.Id);
        _logger.LogInformation("Loaded storage components");
    }

    /// <summary>
    /// Log out the session
    /// </summary>
    /// <returns>async task</returns>
    public async Task LogOutSessionAsync()
    {
        // Listeners hear about logging out before teardown, while the session and storage are
        // still loaded.
        await _sessionAwareNotifier.NotifyLoggingOut();

        await EndLoginSessionAsync();
    }

    /// <summary>
    /// End the login session
    /// </summary>
    /// <returns>async task</returns>
    public async Task EndLoginSessionAsync()
    {
        // Detection stops first so no SessionLocked event can fire partway through teardown.
        _inactivityDetectionService.StopDetecting();
        
        await _sessionService.EndSessionAsync();

        await UnLoadStorageAsync();

        _sessionAwareNotifier.NotifySessionEnded();

        // Cleared last so log entries written during teardown still carry the user's identity.
        GlobalLoggingVariables.ClearUserVariables();
    }

    /// <summary>
    /// Refresh the login session
    /// </summary>
    /// <param name="updateLoginState">Called when the login state is updated</param>
    /// <param name="requestPermissions">Should the login permission be requested</param>
    /// <param name="cancellationToken">Used for cancelling login, and passed to login steps</param>
    /// <returns>async task</returns>
    /// <exception cref="OperationCanceledException">The login attempt has been cancelled</exception>
    /// <exception cref="PermissionDeniedException">Login failed because the user is not permitted to access the spec</exception>
    public async Task RefreshLoginSessionAsync(
        Action<LoginState> updateLoginState,
        bool requestPermissions,
        CancellationToken cancellationToken)
    {
        await RequestDeviceSetupAsync(!requestPermissions);

        await CheckAuthorisationAsync(requestPermissions);
        
        _statusManager.CheckConnection();

        // StartDetecting does nothing if the timer is already running, so a refresh after a lock
        // restarts detection without resetting an active timer.
        _inactivityDetectionService.StartDetecting();

        cancellationToken.ThrowIfCancellationRequested();

        // Same user provisioning step as at start, but there is no server provisioning run on
        // refresh.
        await CheckProvisioningAsync(updateLoginState, cancellationToken);
    }

    private async Task UnLoadStorageAsync()
    {
        _logger.LogInformation("Un Loading storage components");
        await _storageManager.UnloadSessionStorageAsync();
        _logger.LogInformation("Un Loaded storage components");
    }
}
