/*
 * Maps a task's current state to the time it should next run.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;

public interface IPendingTaskScheduler
{
    DateTime Schedule(IPendingTaskState state);
}
