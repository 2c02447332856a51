/*
 * Holds a one-shot completion (a value, a failure or a cancellation) and gives waiters a task that
 * finishes when that completion arrives. One lock guards the state, value and exception. The first
 * waiter creates the TaskCompletionSource, which is detached under the lock before it is
 * completed. The Try methods return false once any terminal state is reached, while Set, Cancel
 * and Fail overwrite it. Reset returns a completed container to Incomplete for reuse.
 */
namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem;

public abstract class BaseAwaitableContainer<T> : IAwaitableContainer
{
    private readonly object _lock = new object();

    private T _value;

    private Exception _exception;

    private AwaitableState _state;

    /// <summary>
    /// Created only when a caller waits while the container is incomplete, and null otherwise.
    /// </summary>
    private TaskCompletionSource<T> _taskCompletionSource;

    protected T Value
    {
        get
        {
            lock (_lock)
            {
                return _value;
            }
        }
    }

    public AwaitableState State
    {
        get
        {
            lock (_lock)
            {
                return _state;
            }
        }
    }

    public bool IsSet => State == AwaitableState.Set;

    private bool IsIncomplete => State == AwaitableState.Incomplete;

    public bool IsComplete => !IsIncomplete;

    protected Task<T> GetValueAsync(CancellationToken token)
    {
        lock (_lock)
        {
            switch (_state)
            {
                case AwaitableState.Set:
                    return Task.FromResult(_value);

                case AwaitableState.Failed:
                    // Rethrows the stored exception synchronously instead of returning a faulted
                    // task.
                    throw _exception;

                case AwaitableState.Cancelled:
                    throw new OperationCanceledException("Awaitable container in cancelled state");

                default:
                    // The token cancels only this caller's wait, never the container itself.
                    return (_taskCompletionSource ??= new TaskCompletionSource<T>()).Task.WaitAsync(token);
            }
        }
    }

    public Task WaitUntilCompleteAsync(CancellationToken cancellationToken)
    {
        return GetValueAsync(cancellationToken);
    }

    protected bool TrySet(T value)
    {
        return TryComplete(() => Set(value));
    }

    public bool TryCancel()
    {
        return TryComplete(Cancel);
    }

    public bool TryFail(Exception ex)
    {
        return TryComplete(() => Fail(ex));
    }

    protected void Set(T value)
    {
        Complete(AwaitableState.Set, value, null, tcs => tcs.TrySetResult(value));
    }

    public void Cancel()
    {
        Complete(AwaitableState.Cancelled, default(T), null, tcs => tcs.SetCanceled());
    }

    public void Fail(Exception ex)
    {
        Complete(AwaitableState.Failed, default(T), ex, tcs => tcs.TrySetException(ex));
    }

    private bool TryComplete(Action completeAction)
    {
        lock (_lock)
        {
            if (IsComplete)
            {
                return false;
            }

            // Runs while the lock is held, so Complete re-enters it, which works because Monitor
            // locks are reentrant.
            completeAction();

            return true;
        }
    }

    private void Complete(AwaitableState state, T value, Exception exception, Action<TaskCompletionSource<T>> completionSourceAction)
    {
        TaskCompletionSource<T> taskCompletionSource;

        lock (_lock)
        {
            _value = value;
            _exception = exception;
            _state = state;
            taskCompletionSource = _taskCompletionSource;
            _taskCompletionSource = null;
        }

        // A null source means nobody awaited, so there is nothing to signal.
        if (taskCompletionSource is not null)
        {
            completionSourceAction(taskCompletionSource);
        }
    }

    public void Reset()
    {
        lock (_lock)
        {
            // An incomplete container is left untouched, so a pending source and its waiters
            // survive a reset.
            if (IsComplete)
            {
                _value = default;
                _exception = null;
                _state = AwaitableState.Incomplete;
            }
        }
    }

    public void CancelAndReset()
    {
        lock (_lock)
        {
            // Cancels pending waiters and then clears state under one lock, so no other completion
            // can slip in between.
            TryCancel();
            Reset();
        }
    }
}
