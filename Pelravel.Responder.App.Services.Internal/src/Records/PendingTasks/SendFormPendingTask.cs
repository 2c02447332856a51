/*
 * Keeps a form's send-or-validate job scheduled in the background until the form is deleted.
 * Initialize attaches one handler to the form's save, send and delete changes and its online
 * validation state, then runs that handler once. Each run either finishes the task, if the form is
 * deleted, or marks it pending with the priority the sync manager reports. Finish detaches the
 * same handlers and cancels any running attempt.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model;
using Pelravel.Responder.App.Services.Internal.Records.Model.Form;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.PendingTasks;

public class SendFormPendingTask(ILogger<SendFormPendingTask> logger) : BasePendingTask(logger), IParameterized<IFormInternal>
{
    private IFormInternal _form = null!;
    private IFormSyncManager _syncManager = null!;

    /// <summary>
    /// Must run before anything else: both fields start as null! and are dereferenced by the
    /// handler and by TryExecuteAsync.
    /// </summary>
    public void Initialize(IFormInternal form)
    {
        _form = form;

        // Track
        _syncManager = _form.SyncManager;
        _syncManager.SaveStatusChanged += OnStatusChanged;
        _syncManager.SendStatusChanged += OnStatusChanged;
        _syncManager.DeleteStatusChanged += OnStatusChanged;
        _form.InternalOnlineValidationManager.StateChanged += OnStatusChanged;

        // Call inital status
        OnStatusChanged(_form, System.EventArgs.Empty);
    }

    private void OnStatusChanged(object source, System.EventArgs args)
    {
        // Checked first, so a deleted form is never marked pending again even if it still reports
        // unsent work.
        if (_syncManager.IsDeleted())
        {
            Finish();
            return;
        }

        if (_syncManager.RequiresSendOrValidate(out SchedulePriority priority, out bool isForceOnly))
        {
            SetPending(priority, !isForceOnly);
        }
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        // Only Exception and Cancelled come back as Failure; every other status, including
        // FailRetryLater and CriticalFailure, ends the attempt as Success.
        SendResultStatus status = await _form.SendOrValidateAsync(cancellationToken);

        // Return success is succeeded.
        return status.IsSuccessOrCriticalFailure()
            ? ExecutionResult.Success
            : ExecutionResult.Failure;
    }

    private void Finish()
    {
        // Untrack
        _syncManager.SaveStatusChanged -= OnStatusChanged;
        _syncManager.SendStatusChanged -= OnStatusChanged;
        _syncManager.DeleteStatusChanged -= OnStatusChanged;
        _form.InternalOnlineValidationManager.StateChanged -= OnStatusChanged;

        CancelExecutingAndSetObsolete();
    }
}
