/*
 * Contract for deferred work: observers read the State snapshot and follow StateChanged,
 * SetExecuting takes a predicate over the state, and ExecuteAsync runs under a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.PendingTask.Runner.Configs;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

public interface IPendingTask
{
    event EventHandler<PendingTaskStateChange> StateChanged;
    IPendingTaskState State { get; }
    bool SetExecuting(Predicate<IPendingTaskState> condition);
    Task ExecuteAsync(CancellationToken cancellationToken);
}
