using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner;

public interface IScheduledTaskCollection
{
    void Schedule(IPendingTask pendingTask, DateTime time, int priority);
    void Remove(IPendingTask pendingTask);

    /// <summary>
    /// Waits for the next scheduled task to be ready to run. Then removes the task from the collection returns it.
    /// </summary>
    /// <returns>The next scheduled task</returns>
    Task<IPendingTask> TakeFirstReadyAsync(CancellationToken token);

    /// <summary>
    /// Removes all scheduled tasks from the collection. Just clears the collection.
    /// </summary>
    void Clear();
}
