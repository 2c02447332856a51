/*
 * Implements a one-shot container that moves from Incomplete to Set, Cancelled or Failed and can
 * be reset back to Incomplete. Waiters that arrive while it is Incomplete share one lazily created
 * TaskCompletionSource. Completion stores the outcome and detaches that source under the lock,
 * then finishes it, so each source completes at most once and a later reset starts a new one. A
 * completed container answers waits at once from the stored value or exception.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.AwaitableItem
{
    public interface IAwaitableCondition : IAwaitableContainer
    {
        void Set();
        bool TrySet();
    }

    public interface IAwaitableItem<T> : IAwaitableContainer
    {
        T Value { get; }

        Task<T> GetValueAsync(CancellationToken token);

        void Set(T value);

        bool TrySet(T value);
    }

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

    public enum AwaitableState
    {
        Incomplete,
        Set,
        Cancelled,
        Failed
    }

    public abstract class BaseAwaitableContainer<T> : IAwaitableContainer
    {
        readonly object _lock = new object();
        T _value;
        Exception _exception;
        AwaitableState _state;
        /// <summary>
        /// Null until someone waits while Incomplete, and null again after every completion.
        /// </summary>
        TaskCompletionSource<T> _taskCompletionSource;

        protected T Value
        {
            get
            {
                lock(_lock)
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

        bool IsIncomplete => State == AwaitableState.Incomplete;

        public bool IsComplete => !IsIncomplete;

        /// <summary>
        /// Set returns a finished task, while Failed rethrows the stored exception and Cancelled
        /// throws, all synchronously; only Incomplete returns a pending task. WaitAsync lets a
        /// caller's token end that caller's wait without changing the container's state.
        /// </summary>
        protected Task<T> GetValueAsync(CancellationToken token)
        {
            Task<T> task;

            lock (_lock)
            {
                switch (_state)
                {
                    case AwaitableState.Set:
                        return Task.FromResult(_value);

                    case AwaitableState.Failed:
                        throw _exception;

                    case AwaitableState.Cancelled:
                        throw new OperationCanceledException("Awaitable container in cancelled state");

                    case AwaitableState.Incomplete:
                    default:
                        task = (_taskCompletionSource ?? (_taskCompletionSource = new TaskCompletionSource<T>())).Task;
                        break;
                };
            }

            return task.WaitAsync(token);
        }

        /// <summary>
        /// Uses the value path, so a cancelled or failed container makes this throw rather than
        /// complete normally.
        /// </summary>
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

        /// <summary>
        /// Unlike the Try methods, these overwrite any earlier outcome, including one that is
        /// already complete.
        /// </summary>
        protected void Set(T value) => Complete(AwaitableState.Set, value, null, tcs => tcs.TrySetResult(value));

        public void Cancel() => Complete(AwaitableState.Cancelled, default, null, tcs => tcs.SetCanceled());

        public void Fail(Exception ex) => Complete(AwaitableState.Failed, default, ex, tcs => tcs.TrySetException(ex));

        /// <summary>
        /// The state check and the completion happen under one lock, so two racing Try calls cannot
        /// both succeed. The inner lock in Complete reenters, so on this path waiters are completed
        /// while the lock is still held.
        /// </summary>
        bool TryComplete(Action completeAction)
        {
            lock (_lock)
            {
                if (IsComplete)
                {
                    return false;
                }

                completeAction.Invoke();
                return true;
            }
        }

        void Complete(AwaitableState state, T value, Exception exception, Action<TaskCompletionSource<T>> completionSourceAction)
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

            // On the direct path the source is finished outside the lock, so continuations that
            // run inline do not hold it.
            if(taskCompletionSource is not null)
            {
                completionSourceAction.Invoke(taskCompletionSource);
            }
        }

        /// <summary>
        /// An Incomplete container is left untouched, so pending waiters keep waiting.
        /// </summary>
        public void Reset()
        {
            lock (_lock)
            {
                if (IsComplete)
                {
                    _value = default;
                    _exception = null;
                    _state = AwaitableState.Incomplete;
                }
            }
        }

        /// <summary>
        /// Both steps run under one lock, so other threads reading State never see Cancelled in
        /// between; pending waiters are cancelled and the container ends Incomplete.
        /// </summary>
        public void CancelAndReset()
        {
            lock(_lock)
            {
                TryCancel();
                Reset();
            }
        }
    }
}
