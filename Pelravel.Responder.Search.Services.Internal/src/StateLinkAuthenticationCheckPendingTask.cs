/*
 * Polls the login service for this device's state-link login status as a pending task and reports
 * each outcome through the status callback it is given. Check and NotifyAuthenticationAttempted
 * mark the task pending, and TryExecuteAsync answers each reply with Retry or Success. Pending,
 * RetryAgain and unknown states give up with Error once the failure count reaches four. Cancelled
 * keeps the task retrying only after an authentication attempt, until Reset clears that flag.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Search.Services.Models;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Search.Services.Internal
{
	public class StateLinkAuthenticationCheckPendingTask : BasePendingTask
	{
		/// <summary>
		/// Compared with State.FailureCount: counts 0 to 3 still retry, and from 4 on a pending or
		/// unknown state ends with Error.
		/// </summary>
		private const int TimeOutAfterAttempts = 4;
		private readonly ILogger<StateLinkAuthenticationCheckPendingTask> _logger;
		private readonly ILoginClient _client;
		private readonly IDeviceService _deviceService;
		private readonly Action<StateLinkAuthenticationStatus> _updater;

		/// <summary>
		/// Set by NotifyAuthenticationAttempted and cleared only by Reset; it decides whether a
		/// Cancelled reply ends the task or keeps it retrying.
		/// </summary>
		private bool _isAuthenticationAttempted;
		
		public StateLinkAuthenticationCheckPendingTask(ILogger<StateLinkAuthenticationCheckPendingTask> logger,
			ILoginClient client,
			IDeviceService deviceService,
			Action<StateLinkAuthenticationStatus> updater) : base(logger)
		{
			_logger = logger;
			_client = client;
			_deviceService = deviceService;
			_updater = updater;
		}

		public void Check()
		{
			SetPending(true);
		}

		public void NotifyAuthenticationAttempted()
		{
			_isAuthenticationAttempted = true;
			SetPending(true);
		}

		protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
		{
			var state = await _client.StateQueryLoginStatusAsync(_deviceService.Device.Id, cancellationToken);

			switch (state?.State)
			{
				// A null response or null state counts as still authenticating and is retried
				// without any timeout check.
				case null:
					_updater(StateLinkAuthenticationStatus.Authenticating);
					return ExecutionResult.Retry;

				case StateQueryLoginState.RetryAgain:
				case StateQueryLoginState.Pending:
					if (IsTimedOut())
					{
						_updater(StateLinkAuthenticationStatus.Error);
						return ExecutionResult.Success;
					}

					_updater(StateLinkAuthenticationStatus.Authenticating);
					return ExecutionResult.Retry;

				case StateQueryLoginState.Cancelled:
					_updater(StateLinkAuthenticationStatus.NonAuthenticated);
					// Before any attempt, Cancelled only means not logged in and the task
					// finishes; after an attempt it keeps checking.
					return _isAuthenticationAttempted ? ExecutionResult.Retry : ExecutionResult.Success;

				case StateQueryLoginState.Success:
					_updater(StateLinkAuthenticationStatus.Authenticated);
					return ExecutionResult.Success;

				case StateQueryLoginState.Failed:
				case StateQueryLoginState.Expired:
					_updater(StateLinkAuthenticationStatus.Error);
					return ExecutionResult.Success;

				default:
					// state cannot be null here, because the null case is handled above.
					_logger.LogError("Unknown value {state} received from server", state.State);
					if (IsTimedOut())
					{
						_updater(StateLinkAuthenticationStatus.Error);
						return ExecutionResult.Success;
					}

					return ExecutionResult.Retry;
			}
		}

		private bool IsTimedOut()
		{
			return State.FailureCount >= TimeOutAfterAttempts;
		}

		public void Reset()
		{
			_isAuthenticationAttempted = false;
		}
	}
}
