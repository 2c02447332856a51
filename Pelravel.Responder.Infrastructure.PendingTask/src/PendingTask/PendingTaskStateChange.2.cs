/*
 * Pairs the state before and after a transition as the payload carried by
 * IPendingTask.StateChanged.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

public class PendingTaskStateChange
{
    public PendingTaskStateChange(IPendingTaskState oldState, IPendingTaskState newState)
    {
        OldState = oldState;
        NewState = newState;
    }

    public IPendingTaskState OldState { get; }
    public IPendingTaskState NewState { get; }
}
