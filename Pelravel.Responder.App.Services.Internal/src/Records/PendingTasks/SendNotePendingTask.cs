/*
 * Keeps a note's send job scheduled in the background until the note is deleted, using the note
 * sender given by dependency injection. Initialize attaches one handler to the note's save, sync
 * and delete changes and its link updates, and registers the task's own sync status with the
 * note's status aggregator. It then runs the handler once. Each run either finishes the task, if
 * the note is deleted, or marks it pending. Finish undoes every subscription and registration
 * before cancelling.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Internal.Records.Model;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note;
using Pelravel.Responder.App.Services.Internal.Records.Model.Note.Sender;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.App.Services.Internal.Records.PendingTasks;

public class SendNotePendingTask : BasePendingTask, IParameterized<INoteInternal>
{
    private readonly INoteSender _sender;

    private INoteInternal _note = null!;

    /// <summary>
    /// Built once per task from this task itself and kept for the task's life; Finish disposes it,
    /// so it is not reused after the note is deleted.
    /// </summary>
    private readonly SendNoteSyncStatus _syncStatus;

    public SendNotePendingTask(ILogger<SendNotePendingTask> logger, INoteSender sender) : base(logger)
    {
        _sender = sender;

        _syncStatus = new SendNoteSyncStatus(this);
    }

    public void Initialize(INoteInternal note)
    {
        _note = note;

        // Track
        _note.SaveStatusChanged += OnStatusChanged;
        _note.SyncStatusChanged += OnStatusChanged;
        _note.DeleteStatusChanged += OnStatusChanged;
        _note.Links.Updated += OnStatusChanged;
        // Registered with the aggregator and refreshed before the first evaluation, so the status
        // already matches the task's state when the note is checked.
        _note.NoteStatusAggregator.TrackItemStateChange(_syncStatus);
        _syncStatus.Refresh();

        // Call inital status
        OnStatusChanged(_note, System.EventArgs.Empty);
    }

    private void OnStatusChanged(object source, System.EventArgs args)
    {
        if (_note.IsDeleted())
        {
            Finish();
            return;
        }

        if (_note.RequiresSend(out bool isUrgent, out bool isForceOnly))
        {
            // The note reports only urgency, which is mapped here: urgent gives High, otherwise
            // Normal.
            SchedulePriority priority = isUrgent ? SchedulePriority.High : SchedulePriority.Normal;

            SetPending(priority, !isForceOnly);
        }
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        SendResultStatus status = await _note.SendAsync(_sender, cancellationToken);

        // Return success is succeeded.
        return status.IsSuccessOrCriticalFailure()
            ? ExecutionResult.Success
            : ExecutionResult.Failure;
    }

    private void Finish()
    {
        // Untrack
        _note.SaveStatusChanged -= OnStatusChanged;
        _note.SyncStatusChanged -= OnStatusChanged;
        _note.DeleteStatusChanged -= OnStatusChanged;
        _note.Links.Updated -= OnStatusChanged;
        // Unregistered before Dispose, so the aggregator no longer holds a disposed status.
        _note.NoteStatusAggregator.UnTrackItemStateChange(_syncStatus);
        _syncStatus.Dispose();

        CancelExecutingAndSetObsolete();
    }
}
