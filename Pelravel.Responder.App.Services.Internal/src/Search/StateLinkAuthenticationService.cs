/*
 * Tracks whether the user is signed in to the state query link and raises StatusUpdated only when
 * that status really changes. The constructor builds a check task that is given
 * UpdateAuthenticationStatus as its callback, and SessionStarted adds that task to a runner.
 * Checks run at session start and on every permissions change, but only when some permitted
 * destination needs state link authentication. A login request runs inside the user session: it
 * sets the status to in progress, sends the request and then tells the check task an attempt was
 * made, and any failure sets the status to failed. Unload undoes the session setup.
 */
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.App.Services.Internal.Search.Context;
using Pelravel.Responder.App.Services.Internal.Search.Factories;
using Pelravel.Responder.App.Services.Search;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Exceptions;

namespace Pelravel.Responder.App.Services.Internal.Search;

public class StateLinkAuthenticationService : IStateLinkAuthenticationService, ISessionAware
{
    private readonly ILogger<StateLinkAuthenticationService> _logger;
    private readonly IStateLinkAuthenticationFormFactory _formFactory;
    private readonly ILoginClient _loginClient;
    private readonly ISessionService _sessionService;
    private readonly IPermissionService _permissionService;

    private readonly StateLinkAuthenticationCheckPendingTask _checkPendingTask;
    private readonly IPendingTaskRunner _checkRunner;

    /// <summary>
    /// Guards _authenticationStatus: the getter reads it under this lock, and
    /// UpdateAuthenticationStatus compares and sets it under this lock.
    /// </summary>
    private readonly object _lock = new();

    private StateLinkAuthenticationStatus _authenticationStatus;

    public event EventHandler<StateLinkAuthenticationStatus>? StatusUpdated;

    public StateLinkAuthenticationService(ILoggerFactory loggerFactory, IStateLinkAuthenticationFormFactory formFactory,
        ILoginClient loginClient, IUserSessionService sessionService, IDeviceService deviceService, IPermissionService permissionService,
        IPendingTaskRunnerFactory pendingTaskRunnerFactory, IOptions<SearchSettings> settings)
    {
        _formFactory = formFactory;
        _loginClient = loginClient;
        _sessionService = sessionService;
        _permissionService = permissionService;

        _logger = loggerFactory.CreateLogger<StateLinkAuthenticationService>();

        // The check task reports through UpdateAuthenticationStatus, so its results get the same
        // change detection and StatusUpdated event as the updates made in this class.
        _checkPendingTask = new StateLinkAuthenticationCheckPendingTask(
            loggerFactory.CreateLogger<StateLinkAuthenticationCheckPendingTask>(), loginClient, deviceService,
            UpdateAuthenticationStatus);
        _checkRunner =
            pendingTaskRunnerFactory.Create(settings.Value.StateLinkAuthenticationCheckRunner);
    }

    private void CheckStateLinkAuthenticationOnPermissionsUpdated(object? sender, EventArgs e)
    {
        CheckAuthentication();
    }

    private void CheckAuthentication()
    {
        // When no permitted destination needs state link authentication, no check runs and the
        // status stays as it is.
        if (_permissionService.QueryPermissions.HasAnyStateLinkAuthenticatedDestinations())
            _checkPendingTask.Check();
    }

    public StateLinkAuthenticationStatus AuthenticationStatus
    {
        get
        {
            lock (_lock)
                return _authenticationStatus;
        }
    }

    public IStateLinkAuthenticationForm GetAuthenticationForm()
    {
        var authenticationInfo = _permissionService.QueryPermissions.GetStateLinkAuthenticationInfo();

        // The form type follows the configured authentication type. None and any unrecognised
        // value throw ResponderException, so callers should ask for a form only when
        // authentication is required.
        return authenticationInfo.Type switch
        {
            StateLinkAuthenticationType.None => throw new ResponderException(
                "Cannot create authentication form for StateLinkAuthenticationType.None"),
            StateLinkAuthenticationType.Password => _formFactory.CreatePasswordOnlyForm(
                authenticationInfo.InterfaceName),
            StateLinkAuthenticationType.PinAndToken =>
                _formFactory.CreateTokenAndPasswordForm(authenticationInfo.InterfaceName),
            _ => throw new ResponderException($"Unknown value {authenticationInfo.Type}")
        };
    }

    public async Task SubmitAuthenticationRequestAsync(StateQueryLoginRequest request)
    {
        // The session supplies the cancellation token that is passed to the login call.
        await _sessionService.RunInSessionAsync(async t => { await AuthenticateAsync(request, t); }, true);
    }

    private async Task AuthenticateAsync(StateQueryLoginRequest request, CancellationToken cancellationToken)
    {
        try
        {
            // The status is set before the network call, so listeners see progress while the
            // request is awaited.
            UpdateAuthenticationStatus(StateLinkAuthenticationStatus.InProgress);

            await _loginClient.StateQueryLoginAsync(request, cancellationToken);

            // Reached only when the request was sent without error. This method never sets a
            // success status; any later change arrives through the callback held by the check
            // task.
            _checkPendingTask.NotifyAuthenticationAttempted();
        }
        catch (Exception ex)
        {
            // The catch takes every exception, cancellation included, so a cancelled session also
            // ends in Error.
            _logger.LogError(ex, "Failed to send statelink authentication request");
            UpdateAuthenticationStatus(StateLinkAuthenticationStatus.Error);
        }
    }

    private void UpdateAuthenticationStatus(StateLinkAuthenticationStatus value)
    {
        var updated = false;

        lock (_lock)
        {
            // If the new value equals the current one, nothing changes and no event is raised. For
            // example, two Error updates in a row give only one event.
            if (!value.Equals(_authenticationStatus))
            {
                updated = true;
                _authenticationStatus = value;
            }
        }

        if (updated)
        {
            // The event is raised after the lock is released, so handlers can read
            // AuthenticationStatus, which takes the same lock, without holding it.
            StatusUpdated?.Invoke(this, value);
        }
    }

    public void SessionStarted()
    {
        // The task is added before the permissions subscription and the first check, so any check
        // started here runs with the task already registered.
        _checkRunner.Add(_checkPendingTask);
        _permissionService.PermissionsUpdated += CheckStateLinkAuthenticationOnPermissionsUpdated;

        CheckAuthentication();
    }

    public void Unload()
    {
        _permissionService.PermissionsUpdated -= CheckStateLinkAuthenticationOnPermissionsUpdated;

        // The status is reset before the runner is cleared. Listeners get a NotAuthenticated event
        // unless the status was already NotAuthenticated.
        UpdateAuthenticationStatus(StateLinkAuthenticationStatus.NotAuthenticated);
        _checkRunner.Clear();
        _checkPendingTask.Reset();
    }
}
