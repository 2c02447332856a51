/*
 * Polls the login server, using this device's id, to learn whether a state link login was
 * approved, and reports each outcome through the supplied callback. Check and
 * NotifyAuthenticationAttempted only mark the task pending, and the base class then runs
 * TryExecuteAsync. Statuses that are not final return Failure, which keeps the task going until
 * the base class's failure count reaches four; final ones return Success.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Login;
using Pelravel.Responder.Infrastructure.Identity.Device;
using Pelravel.Responder.Infrastructure.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.System;
using Pelravel.Responder.Infrastructure.System.Timers;

namespace Pelravel.Responder.App.Services.Internal.Search;

public class StateLinkAuthenticationCheckPendingTask : BasePendingTask
{
    /// <summary>
    /// Compared with the base failure count using &gt;=, so the fourth counted failure ends polling
    /// with an error.
    /// </summary>
    private const int TimeOutAfterAttempts = 4;

    private readonly ILoginClient _client;
    private readonly IDeviceService _deviceService;
    private readonly Action<StateLinkAuthenticationStatus> _updater;
    /// <summary>
    /// Set by NotifyAuthenticationAttempted and cleared only by Reset. It decides which result an
    /// approval returns.
    /// </summary>
    private bool _isAuthenticationAttempted;

    public StateLinkAuthenticationCheckPendingTask(
        ILogger<StateLinkAuthenticationCheckPendingTask> logger,
        ILoginClient client,
        IDeviceService deviceService,
        Action<StateLinkAuthenticationStatus> updater)
        : base(logger)
    {
        _client = client;
        _deviceService = deviceService;
        _updater = updater;
    }

    public void Check()
    {
        SetPending();
    }

    public void NotifyAuthenticationAttempted()
    {
        _isAuthenticationAttempted = true;
        SetPending();
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        var result = await _client.StateQueryLoginStatusAsync(_deviceService.DeviceInfo.Id, cancellationToken);

        // A null result or null state matches no case, because case not null excludes null, and
        // falls through to the in-progress report below.
        switch (result?.State)
        {
            case StateQueryLoginState.Approved:
                _updater(StateLinkAuthenticationStatus.Authenticated);
                // An approval after a notified attempt returns Failure, so polling goes on. An
                // approval found by a plain Check returns Success.
                return _isAuthenticationAttempted ? ExecutionResult.Failure : ExecutionResult.Success;
            case StateQueryLoginState.NotApproved:
                _updater(StateLinkAuthenticationStatus.NotAuthenticated);
                return ExecutionResult.Success;
            case StateQueryLoginState.Expired:
            case StateQueryLoginState.Unknown:
                _updater(StateLinkAuthenticationStatus.Error);
                return ExecutionResult.Success;
            case StateQueryLoginState.Unauthorized:
            case StateQueryLoginState.NoAccess:
                // For example, with a failure count of 3 this breaks to the in-progress report,
                // and at 4 it reports Error and finishes.
                if (IsTimedOut())
                {
                    _updater(StateLinkAuthenticationStatus.Error);
                    return ExecutionResult.Success;
                }

                break;
            // Any enum value not listed above is logged and, unless timed out, returns Failure
            // without sending any status.
            case not null:
                Logger.LogError("Unknown value {state} received from server", result.State);
                if (IsTimedOut())
                {
                    _updater(StateLinkAuthenticationStatus.Error);
                    return ExecutionResult.Success;
                }

                return ExecutionResult.Failure;
        }

        _updater(StateLinkAuthenticationStatus.InProgress);
        return ExecutionResult.Failure;
    }

    private bool IsTimedOut() => State.FailureCount >= TimeOutAfterAttempts;

    public void Reset()
    {
        // Only the flag is cleared here, and the pending state is left unchanged.
        _isAuthenticationAttempted = false;
    }
}
