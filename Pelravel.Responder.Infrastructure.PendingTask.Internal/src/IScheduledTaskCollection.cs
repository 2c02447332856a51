/*
 * Time-ordered queue used by the runner: tasks are scheduled with a due time and priority, removed
 * or cleared, and the processing loop awaits TakeFirstReadyAsync, which may yield null.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner
{
    public interface IScheduledTaskCollection
    {
        void Schedule(IPendingTask pendingTask, DateTime time, SchedulePriority priority);
        
        void Remove(IPendingTask pendingTask);
        
        Task<IPendingTask?> TakeFirstReadyAsync(CancellationToken token);

        void Clear();
    }
}
