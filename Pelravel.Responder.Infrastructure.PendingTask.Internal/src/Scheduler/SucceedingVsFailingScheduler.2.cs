/*
 * Chooses one of two schedulers from the task's failing flag, so healthy and failing tasks can
 * follow separate timing rules.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;

public class SucceedingVsFailingScheduler : IPendingTaskScheduler
{
    private readonly IPendingTaskScheduler _succeedingScheduler;
    private readonly IPendingTaskScheduler _failingScheduler;

    public SucceedingVsFailingScheduler(IPendingTaskScheduler succeedingScheduler, IPendingTaskScheduler failingScheduler)
    {
        _succeedingScheduler = succeedingScheduler;
        _failingScheduler = failingScheduler;
    }

    public DateTime Schedule(IPendingTaskState state)
    {
        // A state with IsFailing true goes to the failing scheduler and any other state goes to
        // the succeeding one, which receives the same state.
        return (state.IsFailing ? _failingScheduler : _succeedingScheduler).Schedule(state);
    }
}
