/*
 * Read-only view of a pending task's status: obsolete, pending and executing flags, failure count
 * with succeeding and failing verdicts, priority, and nullable last start and completion times.
 */
using System;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

public interface IPendingTaskState
{
    bool IsObsolete { get; }
    bool IsPending { get; }
    bool IsExecuting { get; }
    int FailureCount { get; }
    bool IsSucceeding { get; }
    bool IsFailing { get; }
    int Priority { get; }
    DateTime? LastExecutionStarted { get; }
    DateTime? LastExecutionCompleted { get; }
}
