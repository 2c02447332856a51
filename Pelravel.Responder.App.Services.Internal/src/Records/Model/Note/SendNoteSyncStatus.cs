/*
 * Reports the upload sync status of one note-send pending task and recomputes it whenever the
 * task's state changes; download status is always Unknown.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.App.Services.Internal.Records.PendingTasks;

namespace Pelravel.Responder.App.Services.Internal.Records.Model.Note;

public class SendNoteSyncStatus : SyncStatusSummary
{
    private readonly SendNotePendingTask _pendingTask;

    public SendNoteSyncStatus(SendNotePendingTask pendingTask)
    {
        _pendingTask = pendingTask;
        _pendingTask.StateChanged += PendingTaskOnStateChanged;
        Refresh();
    }

    public void Refresh()
    {
        CalculateAndUpdateSyncStatus();
    }

    protected override SyncStatus CalculateUploadSyncStatusUnsafe()
    {
        var taskState = _pendingTask.State;

        if (taskState != null)
        {
            // The checks run in order, so an executing task counts as Active even if it is also
            // flagged pending or failing. A missing state, or none of the three flags, gives
            // Unknown.
            if (taskState.IsExecuting) return SyncStatus.Syncing;

            if (taskState.IsPending) return SyncStatus.Pending;

            if (taskState.IsFailing) return SyncStatus.Error;
        }

        return SyncStatus.Synced;
    }

    protected override SyncStatus CalculateDownloadSyncStatusUnsafe()
    {
        return SyncStatus.Synced;
    }

    private void PendingTaskOnStateChanged(object? sender, PendingTaskStateChange e)
    {
        Refresh();
    }

    public override void Dispose()
    {
        base.Dispose();
        // Unsubscribing stops the task's events from keeping this summary alive and refreshing it
        // after disposal.
        _pendingTask.StateChanged -= PendingTaskOnStateChanged;
    }
}
