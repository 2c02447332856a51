/*
 * The shared contract for awaitable containers: read the completion state, wait for it, complete
 * by cancelling or failing, and reset for reuse.
 */
namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem;

public interface IAwaitableContainer
{
    AwaitableState State { get; }

    bool IsComplete { get; }

    bool IsSet { get; }

    Task WaitUntilCompleteAsync(CancellationToken cancellationToken);

    void Reset();

    bool TryCancel();

    bool TryFail(Exception ex);

    void Cancel();

    void Fail(Exception ex);

    void CancelAndReset();
}
