/*
 * Runs tasks whose priority reaches a threshold immediately and leaves all others to the wrapped
 * scheduler.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;

public class HighVsNormalPriorityScheduler : IPendingTaskScheduler
{
    private readonly IPendingTaskScheduler _scheduler;
    private readonly int _minimumPriority;

    public HighVsNormalPriorityScheduler(IPendingTaskScheduler scheduler, int minimumPriority)
    {
        _scheduler = scheduler;
        _minimumPriority = minimumPriority;
    }

    public DateTime Schedule(IPendingTaskState state)
    {
        // With minimumPriority 5, priority 5 or 7 returns now, while priority 4 goes to the inner
        // scheduler.
        if (state.Priority >= _minimumPriority)
        {
            return DateTime.Now;
        }

        return _scheduler.Schedule(state);
    }
}
