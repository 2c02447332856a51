/*
 * Decides whether server provisioning has finished for a login. It waits for every provisioning
 * component unless comms drop first, and turns any failure into a ServerProvisioningException that
 * carries a failure type and a reason. FinishProvisioningAsync runs the check, then asks the
 * session notifier to load provisioning-dependent data and marks loading complete. A comms-status
 * handler feeds _commsAvailableCondition: a failing or logged-out connection fails the wait early
 * rather than leaving it to the token, while Connected sets it. Session start resets that
 * condition and session end cancels it.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Login.Internal.Logging;
using Pelravel.Responder.Core.Login.ServerProvisioning;
using Pelravel.Responder.Infrastructure.Comms.Status;
using Pelravel.Responder.Infrastructure.Identity.Session;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.Util.AwaitableItem;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.ServerProvisioning;

public class ServerProvisioningService : IServerProvisioningService, ISessionAware
{
    private readonly ILogger<ServerProvisioningService> _logger;
    private readonly IEnumerable<IServerProvisioningComponent> _serverProvisioningComponents;
    private readonly ICodeTableService _codeTableService;
    private readonly ICommsStatusManager _commsStatusManager;
    private readonly ISpecService _specService;
    private readonly ISessionAwareNotifier _notifier;

    // Used to fail comms faster than timing out
    private readonly IAwaitableCondition _commsAvailableCondition = new AwaitableCondition();

    public ServerProvisioningService(
        ILogger<ServerProvisioningService> logger,
        ICodeTableService codeTableService,
        IEnumerable<IServerProvisioningComponent> serverProvisioningComponents,
        ICommsStatusManager commsStatusManager, 
        ISpecService specService,
        ISessionAwareNotifier notifier)
    {
        _logger = logger;
        _serverProvisioningComponents = serverProvisioningComponents;
        _codeTableService = codeTableService;
        _commsStatusManager = commsStatusManager;
        _specService = specService;
        _notifier = notifier;

        // Used to fail comms faster than timing out, since a timeout can wait 30+ seconds 
        commsStatusManager.StatusChanged += OnCommsStatusChange;
    }
    
    /// <summary>
    /// True when every component reports provisioned; with no components registered, All returns
    /// true, so provisioning counts as done and no wait happens.
    /// </summary>
    private bool IsProvisioned()
    {
        return _serverProvisioningComponents.All(x => x.IsProvisioned());
    }

    public async Task FinishProvisioningAsync(CancellationToken token)
    {
        // The scope tags every log entry below, including the failure log, with the provisioning
        // operation.
        using (_logger.NewScope(s => s.Operation(LoginOperation.Provisioning)))
        {
            try
            {
                _logger.LogStartOperation("Checking server provisioning");
                try
                {
                    // Provisioning must be finished before provisioning-aware loading starts; if
                    // the check throws, the notifier is never called.
                    await CheckProvisioningAsync(token);
                    await NotifyLoadProvisioningAwareAsync(token);
                }
                catch (ServerProvisioningException)
                {
                    // Already classified failures, such as Timeout or NoComms from the waits
                    // below, pass through with their reason intact.
                    throw;
                }
                catch (Exception e)
                {
                    // Any other exception is wrapped with reason Error and the failure type worked
                    // out from the spec state at this moment.
                    throw new ServerProvisioningException(e, GetFailureType(), ProvisioningFailureReason.Error);
                }
            
                _logger.LogEndOperationSuccess("Successfully provisioned from server");
            }
            catch (ServerProvisioningException e)
            {
                // Logs the failure with a snapshot of spec, comms and outstanding work, built by
                // AddProvisioningProperties when the scope is created.
                using (_logger.NewScope(AddProvisioningProperties))
                {
                    _logger.LogEndOperationFailure(e, "Failed to complete server provisioning, reason: {provisioningFailureReason}", e.Reason);
                }

                // Upper layers will handle setting the specific error reason
                throw;
            }
        }
    }

    private async Task NotifyLoadProvisioningAwareAsync(CancellationToken token)
    {
        try
        {
            await _notifier.NotifyLoadProvisioningAwareAsync(token);
            // Loading is marked complete only after the awaited notification returns without
            // throwing.
            _notifier.NotifyLoadingComplete();
        }
        catch (OperationCanceledException e)
        {
            // Cancellation during loading is reported as a Timeout rather than an Error.
            _logger.LogDebug("Timed out while while loading provisioning dependent data");
            throw new ServerProvisioningException(e, GetFailureType(), ProvisioningFailureReason.Timeout);
        }
    }

    /// <summary>
    /// Checks are ordered: an unsupported spec format wins over a missing spec, and Loading is the
    /// fallback, so if both checks would match, NotSupportedSpec is returned.
    /// </summary>
    public ProvisionExceptionType GetFailureType()
    {
        if (_specService.HasFormatNotSupportedByServer())
        {
            return ProvisionExceptionType.NotSupportedSpec;
        }

        if (!_specService.HasSpec())
        {
            return ProvisionExceptionType.NoSpec;
        }
        
        return ProvisionExceptionType.Loading;
    }

    private async Task CheckProvisioningAsync(CancellationToken token)
    {
        // The fast path skips both the wait and the waiting log entry when all components already
        // report provisioned.
        if (IsProvisioned())
        {
            _logger.LogDebug("Already provisioned - no need to provision from server");
        }
        else
        {
            await WaitForProvisioningOrNoCommsWithTimeout(token);
        }
    }

    private async Task WaitForProvisioningOrNoCommsWithTimeout(CancellationToken token)
    {
        try
        {
            using (_logger.NewScope(AddProvisioningProperties))
            {
                _logger.LogInformation("Waiting for provisioning from server");
            }
                
            await WaitForProvisioningOrNoComms(token);
        }
        catch (OperationCanceledException e)
        {
            // Any OperationCanceledException here, including TaskCanceledException from awaiting a
            // cancelled task, becomes a Timeout failure.
            _logger.LogDebug("Timed out while waiting to provision from server");
            throw new ServerProvisioningException(e, GetFailureType(), ProvisioningFailureReason.Timeout);
        }
    }

    private async Task WaitForProvisioningOrNoComms(CancellationToken token)
    {
        // Both waits share the caller's token, so cancelling it ends whichever is still pending.
        var commsTask = _commsAvailableCondition.WaitUntilCompleteAsync(token);
        var provisioningTask = Task.WhenAll(_serverProvisioningComponents.Select(x => x.WaitUntilProvisionedAsync(token)));

        var completedTask = await Task.WhenAny(commsTask, provisioningTask);
        // If the comms condition finishes first, awaiting it raises its exception when it faulted,
        // for example the NoComms exception handed to TryFail; if it finished without error, the
        // method still goes on to wait for provisioning.
        if (completedTask == commsTask)
        {
            await commsTask;
        }
        
        // When provisioning wins the race, commsTask is left pending and this await returns once
        // every component has finished.
        await provisioningTask;
    }

    // Not an expensive lambda since we aren't reallocating every call
    private void AddProvisioningProperties(ILogScope scope)
    {
        scope.AddProperty("hasSpec", _specService.HasSpec());
        
        scope.AddProperty("commsStatus", _commsStatusManager.Status);

        // Components still outstanding are listed by their ToString, and the property is added
        // only when at least one remains.
        var notComplete = _serverProvisioningComponents
            .Where(x => !x.IsProvisioned())
            .ToList();

        if (notComplete.Any())
        {
            scope.AddProperty("outstandingProvisioning", notComplete.Select(x => x.ToString()));
        }

        var codeTableNames = _codeTableService.OutstandingCodeTableNames;
        // When the names are null the property is omitted; otherwise they are copied into a new
        // list for the scope.
        if (codeTableNames != null)
        {
            scope.AddProperty("outstandingCodeTables", new List<string>(codeTableNames));
        }
    }

    private void OnCommsStatusChange(object? sender, CommsStatusChange e)
    {
        switch (e.NewStatus)
        {
            case CommsStatus.ConnectionFailing:
            case CommsStatus.NotLoggedIn:
                // The failure type is computed at the moment comms drop, so it reflects the spec
                // state at that time; any status other than the three handled here leaves the
                // condition untouched.
                _commsAvailableCondition.TryFail(new ServerProvisioningException(GetFailureType(), ProvisioningFailureReason.NoComms));
                break;
            case CommsStatus.Connected:
                _commsAvailableCondition.TrySet();
                break;
        }
    }

    public void SessionStarting()
    {
        // Starts each session with an unresolved condition, so a new login waits again instead of
        // reusing the last session's outcome.
        _commsAvailableCondition.Reset();
    }

    public void SessionEnding()
    {
        _commsAvailableCondition.Cancel();
    }
}
