/*
 * Schedules every task at DateTime.MaxValue, the latest time a DateTime can hold.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;

public class NeverTaskScheduler : IPendingTaskScheduler
{
    public DateTime Schedule(IPendingTaskState state)
    {
        return DateTime.MaxValue;
    }
}
