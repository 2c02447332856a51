/*
 * Read-only view of a task at one moment; IsSucceeding and IsFailing derive from FailureCount, and
 * the timestamps stay null until the first run starts or completes.
 */
using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask
{
    public interface IPendingTaskState
    {
        bool IsObsolete { get; }
        bool IsPending { get; }
        bool IsExecuting { get; }
        int FailureCount { get; }
        bool IsSucceeding { get; }
        bool IsFailing { get; }
        SchedulePriority Priority { get; }
        DateTime? LastExecutionStarted { get; }
        DateTime? LastExecutionCompleted { get; }
    }
}
