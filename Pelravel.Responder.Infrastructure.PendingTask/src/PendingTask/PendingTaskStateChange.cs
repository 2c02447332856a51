/*
 * StateChanged payload pairing the snapshots taken before and after one update; the two may be
 * equal when the change was forced.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask
{
    public class PendingTaskStateChange
    {
        public IPendingTaskState OldState { get; }
        public IPendingTaskState NewState { get; }
        
        public PendingTaskStateChange(IPendingTaskState oldState, IPendingTaskState newState)
        {
            OldState = oldState;
            NewState = newState;
        }
    }
}
