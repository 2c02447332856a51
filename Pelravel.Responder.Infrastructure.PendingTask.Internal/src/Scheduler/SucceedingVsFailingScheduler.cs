/*
 * Composes two schedulers into one, so a single IPendingTaskScheduler can switch timing policy
 * according to the task's latest outcome.
 */
using System;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler
{
    /// <summary>
    /// Schedules a task based on the results of the last execution. If the task has failed, use one scheduler, otherwise
    /// use a different scheduler.
    /// </summary>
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
            // The choice is made afresh on each call, so once IsFailing clears, the task goes
            // straight back to the succeeding scheduler.
            return (state.IsFailing ? _failingScheduler : _succeedingScheduler).Schedule(state);
        }
    }
}
