/*
 * Tracks state-link authentication for the user session. It owns a check task and its runner,
 * keeps the current status behind a lock, and raises StatusUpdated only when the status changes.
 * SessionStarted adds the task to the runner, subscribes to permission updates and starts a check
 * if any destination needs state-link authentication; Unload undoes this and sets the status to
 * NonAuthenticated. SubmitAuthenticationRequestAsync sends a login request within the session and
 * then has the task poll for the result, and GetAuthenticationForm picks a form by the configured
 * authentication type.
 */
using Pelravel.Responder.Core.Configuration.Models.Permissions;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;
using Pelravel.Responder.Infrastructure.PendingTask.Runner;
using Pelravel.Responder.Infrastructure.Util.Exceptions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Pelravel.Responder.Search.Services.Internal.Context;
using Pelravel.Responder.Search.Services.Internal.Factories;
using Pelravel.Responder.Search.Services.Models;
using static Pelravel.Responder.Core.Configuration.Models.Permissions.StateLinkAuthenticationType;

namespace Pelravel.Responder.Search.Services.Internal
{
	public class StateLinkAuthenticationService : IStateLinkAuthenticationService, ISessionAware
	{
		private readonly object _lock = new();
		private readonly ILogger<StateLinkAuthenticationService> _logger;
		private readonly IStateLinkAuthenticationFormFactory _formFactory;
		private readonly ILoginClient _loginClient;
		private readonly ISessionService _sessionService;
		private readonly IPermissionService _permissionService;
		/// <summary>
		/// Built with UpdateAuthenticationStatus as its callback, so every polled state goes
		/// through the same change-detecting status field.
		/// </summary>
		private readonly StateLinkAuthenticationCheckPendingTask _checkPendingTask;
		private readonly IPendingTaskRunner _checkRunner;

		private StateLinkAuthenticationStatus _authenticationStatus;
		public event EventHandler<StateLinkAuthenticationStatus> StatusUpdated;

		public StateLinkAuthenticationService(ILoggerFactory loggerFactory,
			IStateLinkAuthenticationFormFactory formFactory,
			ILoginClient loginClient,
			IUserSessionService sessionService,
			IDeviceService deviceService,
			IPermissionService permissionService,
			IPendingTaskRunnerFactory pendingTaskRunnerFactory,
			IOptions<SearchSettings> settings)
		{
			_formFactory = formFactory;
			_loginClient = loginClient;
			_sessionService = sessionService;
			_permissionService = permissionService;
			_logger = loggerFactory.CreateLogger<StateLinkAuthenticationService>();
			_checkPendingTask = new StateLinkAuthenticationCheckPendingTask(loggerFactory.CreateLogger<StateLinkAuthenticationCheckPendingTask>(),
				loginClient,
				deviceService,
				UpdateAuthenticationStatus);
			// Runner settings come from SearchSettings.StateLinkAuthenticationCheckRunner, and the
			// task is added to the runner only in SessionStarted.
			_checkRunner = pendingTaskRunnerFactory.Create(settings.Value.StateLinkAuthenticationCheckRunner);
		}

		private void CheckStateLinkAuthenticationOnPermissionsUpdated(object sender, EventArgs e)
		{
			CheckAuthentication();
		}

		private void CheckAuthentication()
		{
			// With no state-link destinations the task is not marked pending, so no status polling
			// starts.
			if (_permissionService.QueryPermissions.HasAnyStateLinkAuthenticatedDestinations())
			{
				_checkPendingTask.Check();
			}
		}

		public StateLinkAuthenticationStatus AuthenticationStatus
		{
			get
			{
				lock (_lock)
				{
					return _authenticationStatus;
				}
			}
		}
		
		public IStateLinkAuthenticationForm GetAuthenticationForm()
		{
			var authenticationInfo = _permissionService.QueryPermissions.GetStateLinkAuthenticationInfo();
			// None and unrecognised types throw ResponderException; only Password and
			// TokenAndPassword give a form, and both pass InterfaceName to the factory.
			return authenticationInfo.Type switch
			{
				None => throw new ResponderException("Cannot create authentication form for StateLinkAuthenticationType.None"),
				Password => _formFactory.CreatePasswordOnlyForm(authenticationInfo.InterfaceName),
				TokenAndPassword => _formFactory.CreateTokenAndPasswordForm(authenticationInfo.InterfaceName),
				_ => throw new ResponderException($"Unknown value {authenticationInfo.Type}")
			};
		}

		public Task SubmitAuthenticationRequestAsync(StateQueryLoginRequest request)
		{
			return _sessionService.RunInSessionAsync(t => AuthenticateAsync(request, t));
		}

		private async Task AuthenticateAsync(StateQueryLoginRequest request, CancellationToken cancellationToken)
		{
			try
			{
				UpdateAuthenticationStatus(StateLinkAuthenticationStatus.Authenticating);
				await _loginClient.StateQueryLoginAsync(request, cancellationToken);
				// Polling starts only after the request is sent without error, and this also makes
				// a later Cancelled reply keep the task checking.
				_checkPendingTask.NotifyAuthenticationAttempted();
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Failed to send statelink authentication request");
				UpdateAuthenticationStatus(StateLinkAuthenticationStatus.Error);
			}
		}

		private void UpdateAuthenticationStatus(StateLinkAuthenticationStatus value)
		{
			var raise = false;
			lock (_lock)
			{
				// Equal values are ignored, so listeners get one event for each distinct status
				// and not one for each poll.
				if (!Equals(value, _authenticationStatus))
				{
					raise = true;
					_authenticationStatus = value;
				}
			}

			// The event is raised after the lock is released, so handlers never run while it is
			// held.
			if (raise) StatusUpdated?.Invoke(this, value);
		}

		public void SessionStarted()
		{
			_checkRunner.Add(_checkPendingTask);
			_permissionService.PermissionsUpdated += CheckStateLinkAuthenticationOnPermissionsUpdated;
			CheckAuthentication();
		}

		public void Unload()
		{
			// Unsubscribing first stops permission changes from marking the task pending again
			// while it is cleared from the runner.
			_permissionService.PermissionsUpdated -= CheckStateLinkAuthenticationOnPermissionsUpdated;
			UpdateAuthenticationStatus(StateLinkAuthenticationStatus.NonAuthenticated);
			_checkRunner.Clear();
			// Clears the attempted flag so that, in the next session, a Cancelled reply ends
			// polling again.
			_checkPendingTask.Reset();
		}
	}
}
