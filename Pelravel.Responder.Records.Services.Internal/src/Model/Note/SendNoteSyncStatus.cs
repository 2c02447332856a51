/*
 * Mirrors a note-sending pending task's state as a sync status. It subscribes to the task's
 * StateChanged in the constructor and recalculates on each change. Dispose must be called to
 * unsubscribe, or the task's event keeps this object reachable.
 */
using Pelravel.Responder.Core.Media.Syncing;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using Pelravel.Responder.Records.Services.Internal.PendingTasks;

namespace Pelravel.Responder.Records.Services.Internal.Model.Note
{
    public class SendNoteSyncStatus : SyncStatusSummary
    {
        private readonly SendNotePendingTask _pendingTask;

        public SendNoteSyncStatus(SendNotePendingTask pendingTask)
        {
            _pendingTask = pendingTask;
            _pendingTask.StateChanged += PendingTaskOnStateChanged;
            // The status is set once at construction so it is correct before the first state
            // change arrives.
            UpdateSyncStatusUnsafe(CalculateSyncStatus());
        }

        public void Refresh()
        {
            CalculateAndUpdateSyncStatus(CalculateSyncStatus);
        }

        private SyncStatus CalculateSyncStatus()
        {
            IPendingTaskState? state = _pendingTask.State;

            // A null state means the task has no state yet, and it falls through to Idle.
            if (state != null)
            {
                // Executing outranks pending, and pending outranks failing, so a task that is both
                // pending and failing reports Pending.
                if (state.IsExecuting)
                {
                    return SyncStatus.Sending;
                }
                else if (state.IsPending)
                {
                    return SyncStatus.Pending;
                }
                else if (state.IsFailing)
                {
                    return SyncStatus.Failure;
                }
            }

            return SyncStatus.Idle;
        }

        private void PendingTaskOnStateChanged(object? sender, PendingTaskStateChange e)
        {
            Refresh();
        }

        public override void Dispose()
        {
            base.Dispose();
            _pendingTask.StateChanged -= PendingTaskOnStateChanged;
        }
    }
}
