/*
 * Schedules a task no earlier than initialInterval from now and, once a run has completed, no
 * earlier than minInterval after that completion.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler;

public class PeriodicTaskScheduler : IPendingTaskScheduler
{
    private readonly TimeSpan _initialInterval;
    private readonly TimeSpan _minInterval;

    public PeriodicTaskScheduler(TimeSpan initialInterval, TimeSpan minInterval)
    {
        _initialInterval = initialInterval;
        _minInterval = minInterval;
    }

    public DateTime Schedule(IPendingTaskState state)
    {
        var earliest = (DateTime.Now + _initialInterval);

        if (state.LastExecutionCompleted == null)
        {
            // Never ran so run at earliest
            return earliest;
        }

        // With initialInterval 0, minInterval 10 minutes and a completion 3 minutes ago, the
        // result is 7 minutes from now.
        return new[] { earliest, state.LastExecutionCompleted.Value + _minInterval }.Max();
    }
}
