/*
 * A pending task that sends a note through the injected note sender. It reacts to the note's save,
 * sync and delete status events and to link updates. When the note needs sending, it marks itself
 * pending at High or Normal priority. While the task is live, a SendNoteSyncStatus bound to this
 * task is tracked by the note's status aggregator. Deletion releases all of this.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Infrastructure.Util.Factory;
using Pelravel.Responder.Records.Services.Internal.Model;
using Pelravel.Responder.Records.Services.Internal.Model.Note;
using Pelravel.Responder.Records.Services.Internal.Model.Note.Sender;

namespace Pelravel.Responder.Records.Services.Internal.PendingTasks;

public class SendNotePendingTask : BasePendingTask, IParameterized<INoteInternal>
{
    private readonly INoteSender _sender;
    private readonly SendNoteSyncStatus _syncStatus;
    private INoteInternal _note = null!;

    public SendNotePendingTask(
        ILogger<SendNotePendingTask> logger,
        INoteSender sender)
        : base(logger)
    {
        _sender = sender;
        // Built in the constructor with this task, so it already exists when Initialize hands it
        // to the aggregator.
        _syncStatus = new SendNoteSyncStatus(this);
    }

    public void Initialize(INoteInternal note)
    {
        _note = note;
        _note.SaveStatusChanged += OnStatusChanged;
        _note.SyncStatusChanged += OnStatusChanged;
        _note.DeleteStatusChanged += OnStatusChanged;
        _note.Links.Updated += OnStatusChanged;
        _note.NoteStatusAggregator.TrackItemStateChange(_syncStatus);
        _syncStatus.Refresh();

        OnStatusChanged(_note, EventArgs.Empty);
    }

    private void OnStatusChanged(object source, EventArgs args)
    {
        if (_note.IsDeleted())
        {
            Finish();
            return;
        }

        if (_note.RequiresSend(out var forceHigherPriority))
        {
            // Priority is set on every pending transition, so a later event can bring it back down
            // to Normal.
            SetPendingWithPriority(forceHigherPriority ? PendingTaskPriority.High : PendingTaskPriority.Normal);
        }
    }

    protected override async Task<ExecutionResult> TryExecuteAsync(CancellationToken cancellationToken)
    {
        var updateStatus = await _note.SendAsync(_sender, cancellationToken);

        if (updateStatus.IsSuccessOrCriticalFailure())
        {
            return ExecutionResult.Success;
        }

        return ExecutionResult.Failed;
    }

    private void Finish()
    {
        _note.SaveStatusChanged -= OnStatusChanged;
        _note.SyncStatusChanged -= OnStatusChanged;
        _note.DeleteStatusChanged -= OnStatusChanged;
        _note.Links.Updated -= OnStatusChanged;
        // The status is untracked before it is disposed.
        _note.NoteStatusAggregator.UnTrackItemStateChange(_syncStatus);
        _syncStatus.Dispose();

        SetObsolete();
    }
}
