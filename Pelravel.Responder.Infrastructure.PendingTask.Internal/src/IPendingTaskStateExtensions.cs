/*
 * Defines readiness for the runner: a state is ready only when it is pending, not executing and
 * not obsolete.
 */
using Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

namespace Pelravel.Responder.Infrastructure.PendingTask.Internal.Runner
{
    public static class IPendingTaskStateExtensions
    {
        public static bool IsReady(this IPendingTaskState state)
        {
            return state.IsPending && !state.IsExecuting && !state.IsObsolete;
        }
    }
}
