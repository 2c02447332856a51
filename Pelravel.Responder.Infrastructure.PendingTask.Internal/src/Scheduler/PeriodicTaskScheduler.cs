/*
 * Schedules periodic runs no sooner than the initial interval from now. Once a run has completed,
 * the next is also no sooner than the minimum interval after that completion.
 */
using System;
using System.Linq;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler
{
    public class PeriodicTaskScheduler
        : IPendingTaskScheduler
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
            var earliestExecution = DateTime.Now + _initialInterval;
            
            if (!state.LastExecutionCompleted.HasValue)
            {
                return earliestExecution;
            }
            
            // Takes the later of the two times. For example, an initial interval of 1 min, a
            // minimum of 10 min and a completion 3 min ago give now plus 7 min.
            return new[]
            {
                earliestExecution,
                state.LastExecutionCompleted.Value + _minInterval
            }.Max();
        }
    }
}
