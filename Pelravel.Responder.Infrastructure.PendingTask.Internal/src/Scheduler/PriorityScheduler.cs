/*
 * Delegates to a per-priority scheduler, falling back to the Normal entry for priorities without
 * one. Immediate-priority states skip every scheduler and are due immediately.
 */
using System;
using System.Collections.Generic;
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner.Scheduler
{
    public class PriorityScheduler
        : IPendingTaskScheduler
    {
        private readonly Dictionary<SchedulePriority, IPendingTaskScheduler> _schedulers;
        private readonly IPendingTaskScheduler _defaultScheduler;

        public PriorityScheduler(Dictionary<SchedulePriority, IPendingTaskScheduler> schedulers)
        {
            _schedulers = schedulers;
            // The fallback is resolved once here, so a dictionary without a Normal entry throws
            // KeyNotFoundException at construction.
            _defaultScheduler = _schedulers[SchedulePriority.Normal];
        }
        
        public DateTime Schedule(IPendingTaskState state)
        {
            // If first run then ignore delays and queue up now.
            if (state.Priority == SchedulePriority.Immediate)
            {
                return DateTime.Now;
            }

            return _schedulers.GetValueOrDefault(state.Priority, _defaultScheduler).Schedule(state);
        }
    }
}
