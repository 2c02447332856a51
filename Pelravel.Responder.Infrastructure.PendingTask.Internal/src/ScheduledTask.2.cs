/*
 * Immutable entry for one pending task in the schedule. It holds the time the task becomes due,
 * its priority, and an id that the collection's comparers use as the final tie-break.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;
using System;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner
{
    public class ScheduledTask
    {
        public ScheduledTask(string id, DateTime scheduledTimestamp, int priority, IPendingTask pendingTask)
        {
            Id = id;
            ScheduledTimestamp = scheduledTimestamp;
            Priority = priority;
            PendingTask = pendingTask;
        }

        public string Id { get; }
        public DateTime ScheduledTimestamp { get; }
        public int Priority { get; }
        public IPendingTask PendingTask { get; }
    }
}
