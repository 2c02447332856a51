/*
 * Maps a task state to its next due time. Implementations use DateTime.MaxValue for no due time.
 */
using System;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler
{
    public interface IPendingTaskScheduler
    {
        DateTime Schedule(IPendingTaskState state);
    }
}
