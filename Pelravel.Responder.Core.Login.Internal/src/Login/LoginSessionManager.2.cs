/*
 * Runs the steps that start, refresh and end a signed-in user's session, and raises SessionLocked
 * when inactivity is detected. Starting sets the user's logging identity, starts the session,
 * loads that user's storage, notifies listeners and starts inactivity detection. It then checks
 * access and the connection, and runs server provisioning in the background while any user
 * provisioning is awaited. Refreshing repeats the access, connection, detection and user
 * provisioning steps without touching the session or storage. Ending stops detection, ends the
 * session, unloads storage, notifies listeners and clears the logging identity.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Core.Login.Inactivity;
using Pelravel.Responder.Core.Login.Internal.Authentication;
using Pelravel.Responder.Core.Login.Internal.Context;
using Pelravel.Responder.Core.Login.Internal.UserProvisioning;
using Pelravel.Responder.Core.Login.Login;
using Pelravel.Responder.Core.Login.Permissions;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Identity;
using Pelravel.Responder.Infrastructure.Storage.Manager;
using Pelravel.Responder.Infrastructure.System.Timers;
using Pelravel.Responder.Infrastructure.Util.Configuration;

namespace Pelravel.Responder.Core.Login.Internal.Login
{
    public class LoginSessionManager : ILoginSessionManager
    {
        private readonly IAuthenticationService _authenticationService;

        private readonly ILogger<LoginSessionManager> _logger;

        private readonly IStorageManager _storageManager;
        private readonly IUserSessionService _sessionService;
        private readonly ICommsStatusManager _statusManger;

        private readonly IInactivityDetectionService  _inactivityDetectionService;
        private readonly ISessionAwareNotifier  _sessionAwareNotifier;
        private readonly ILoginAccessService  _loginAccessService;
        private readonly IServerProvisioningService _serverProvisioningService;
        private readonly IUserProvisioningChecker _userProvisioningChecker;
        private readonly ITimeProvider _timeProvider;
        /// <summary>
        /// Read once from LoginSettings at construction and used as the length of the server
        /// provisioning deadline on each new login.
        /// </summary>
        private readonly TimeSpan _serverProvisioningTimeout;

        public event EventHandler SessionLocked;

        public LoginSessionManager(IAuthenticationService authenticationService,
            ILogger<LoginSessionManager> logger,
            IStorageManager storageManager, IUserSessionService sessionService,
            ICommsStatusManager statusManger,
            IInactivityDetectionService inactivityDetectionService,
            ISessionAwareNotifier sessionAwareNotifier,
            ILoginAccessService loginAccessService, 
            IServerProvisioningService serverProvisioningService,
            IUserProvisioningChecker userProvisioningChecker,
            IOptions<LoginSettings> loginSettings,
            ITimeProvider timeProvider)
        {

            _authenticationService = authenticationService;
            _logger = logger;
            
            _storageManager = storageManager;
            _sessionService = sessionService;
            _statusManger = statusManger;
            _inactivityDetectionService = inactivityDetectionService;
            _sessionAwareNotifier = sessionAwareNotifier;
            _loginAccessService = loginAccessService;
            _serverProvisioningService = serverProvisioningService;
            _userProvisioningChecker = userProvisioningChecker;
            _timeProvider = timeProvider;
            _serverProvisioningTimeout = loginSettings.Value.ProvisioningTimeout;

            _inactivityDetectionService.InactivityDetected += InactivityDetectionServiceOnInactivityDetected;
        }

        private void InactivityDetectionServiceOnInactivityDetected(object sender, EventArgs e)
        {
            // Detection is stopped before the event is raised, so no repeated locks arrive while
            // the session is locked; a later start or refresh calls StartDetecting again.
            _inactivityDetectionService.StopDetecting();
            SessionLocked?.Invoke(this, EventArgs.Empty);
        }

        public async Task StartNewLoginSessionAsync(Action<LoginState> updateLoginState,
            bool requestPermissions, CancellationToken cancellationToken)
        {
            // Runs first, so later log entries carry the user's identity. It dereferences the
            // authentication service's User, which must already be set.
            InitialiseGlobalLoggingVariables();

            await _sessionService.StartSessionAsync();

            await LoadStorageAsync();

            // This first cancellation check comes after the session and storage have started, so a
            // cancel seen here leaves them in place for EndLoginSessionAsync to undo.
            cancellationToken.ThrowIfCancellationRequested();

            _sessionAwareNotifier.NotifySessionStarted();
            
            _inactivityDetectionService.StartDetecting();

            await CheckAuthorisationAsync(requestPermissions);

            cancellationToken.ThrowIfCancellationRequested();

            _statusManger.CheckConnection();
            
            // The linked source also cancels when the login token is cancelled.
            using var serverProvisioningTokenSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
            
            // The deadline is fixed before user provisioning starts, so waiting there counts
            // against it. For example, a 5 minute timeout with 3 minutes of user provisioning
            // leaves about 2 minutes.
            var serverProvisioningTimeoutEnd = _timeProvider.GetLocalNow().DateTime + _serverProvisioningTimeout;
            // Not awaited yet, so server provisioning runs alongside user provisioning.
            var serverProvisioningTask = _serverProvisioningService.FinishProvisioningAsync(serverProvisioningTokenSource.Token);
            
            await CheckProvisioningAsync(updateLoginState);

            // The deadline is handed to the source only after user provisioning finishes.
            serverProvisioningTokenSource.CancelAt(serverProvisioningTimeoutEnd);
            // Awaiting passes any failure or cancellation on to the caller; the using declaration
            // disposes the source only after this.
            await serverProvisioningTask;
        }

        private async Task CheckAuthorisationAsync(bool requestPermissions)
        {
            // A new check is made when one is asked for or when the user is not currently
            // authorised; otherwise the existing result is used.
            if (requestPermissions || ! _loginAccessService.IsAuthorised)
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
            
            if (!_loginAccessService.IsAuthorised)
            {
                throw new PermissionDeniedException("User not authorised", _loginAccessService.AvailableAgencies);
            }
        }

        public async Task LogOutSessionAsync()
        {
            // Listeners hear about the logout while the session and storage are still loaded.
            await _sessionAwareNotifier.NotifyLoggingOut();
            await EndLoginSessionAsync();
        }

        public async Task EndLoginSessionAsync()
        {
            // Detection stops first, so SessionLocked cannot fire partway through teardown.
            _inactivityDetectionService.StopDetecting();

            await _sessionService.EndSessionAsync();

            await UnLoadStorageAsync();

            _sessionAwareNotifier.NotifySessionEnded();

            // Cleared last, so teardown log entries still carry the user's identity.
            GlobalLoggingVariables.ClearUserVariables();
        }

        public async Task RefreshLoginSessionAsync(Action<LoginState> updateLoginState,
            bool requestPermissions, CancellationToken cancellationToken)
        {
            // A refresh repeats no session start, storage load or server provisioning.
            await CheckAuthorisationAsync(requestPermissions);

            _statusManger.CheckConnection();

            _inactivityDetectionService.StartDetecting();

            cancellationToken.ThrowIfCancellationRequested();
            
            await CheckProvisioningAsync(updateLoginState);
        }

        private async Task CheckProvisioningAsync(Action<LoginState> updateLoginState)
        {
            // The login state changes only when provisioning is required. The wait takes no token,
            // so cancelling the login does not interrupt it.
            if (await _userProvisioningChecker.RequireUserProvisioningAsync())
            {
                updateLoginState(LoginState.Provisioning);
                await _userProvisioningChecker.WaitUntilUserProvisioningCompleteAsync();
                updateLoginState(LoginState.CheckingPermissions);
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
            // Session storage is keyed by the user's agency and id.
            await _storageManager.LoadSessionStorageAsync(user.Agency, user.Id);
            
            _logger.LogInformation("Loaded storage components");
        }

        private async Task UnLoadStorageAsync()
        {
            _logger.LogInformation("Un Loading storage components");

            await _storageManager.UnloadSessionStorageAsync();
            
            _logger.LogInformation("Un Loaded storage components");
        }
    }
}
