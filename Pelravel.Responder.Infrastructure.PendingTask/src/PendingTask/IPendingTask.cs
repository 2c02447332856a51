/*
 * What a runner sees of a task: its state snapshot and change event, SetExecuting to claim a run
 * with a caller-supplied condition, ExecuteAsync to perform it, and disposal.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask
{
    public interface IPendingTask: IDisposable
    {
        event EventHandler<PendingTaskStateChange> StateChanged;
        IPendingTaskState State { get; }
        bool SetExecuting(Predicate<IPendingTaskState> condition);
        Task ExecuteAsync(CancellationToken cancellationToken);
    }
}
