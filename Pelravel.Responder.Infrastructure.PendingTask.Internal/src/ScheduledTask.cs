/*
 * Holds one scheduling of a pending task: a unique id, the time it becomes due, its priority and
 * the task, all fixed at construction so sorted sets can rely on them.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner;

public class ScheduledTask
{
    public ScheduledTask(string id, DateTime scheduledTimestamp, SchedulePriority priority, IPendingTask pendingTask)
    {
        Id = id;
        ScheduledTimestamp = scheduledTimestamp;
        Priority = priority;
        PendingTask = pendingTask;
    }

    public string Id { get; }
    public DateTime ScheduledTimestamp { get; }
    public SchedulePriority Priority { get; }
    public IPendingTask PendingTask { get; }
}
