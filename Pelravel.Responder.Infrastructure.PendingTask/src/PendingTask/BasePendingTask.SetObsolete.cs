/*
 * Marks the task obsolete and not pending through UpdateState, leaving the cancellation source
 * untouched.
 */
namespace Pelravel.Responder.Infrastructure.PendingTask.PendingTask;

public abstract partial class BasePendingTask : IPendingTask
{
    protected void SetObsolete() =>
        UpdateState(state =>
        {
            _isObsolete = true;
            _isPending = false;
        });
}
