/*
 * Runs work on the WPF UI dispatcher captured at construction, executing it inline when already on
 * the UI thread and skipping it once dispatcher shutdown has begun. It also offers an Rx scheduler
 * over that dispatcher and an awaitable that moves an async method onto the UI thread.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using System;
using System.Reactive.Concurrency;
using IScheduler = System.Reactive.Concurrency.IScheduler;


namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Threading;


public class UiDispatchService : IUiDispatchService
{
    private readonly Dispatcher _dispatcher;
    private readonly IScheduler _scheduler;

    public UiDispatchService()
    {
        // Application.Current must exist when this is constructed.
        _dispatcher = System.Windows.Application.Current.Dispatcher;

        _scheduler = new DispatcherScheduler(_dispatcher);
    }

    public bool IsRunningOnUiThread()
    {
        return _dispatcher.CheckAccess();
    }


    public Task InvokeAsync(Action action)
    {
        return InvokeAsync(action, CancellationToken.None);
    }


    public Task InvokeAsync(Action action, CancellationToken cancellationToken)
    {
        if (_dispatcher.HasShutdownStarted)
        {
            return Task.CompletedTask;
        }

        // On the UI thread the action runs synchronously, so its exceptions reach the caller
        // directly instead of the returned task.
        if (_dispatcher.CheckAccess())
        {
            action();

            return Task.CompletedTask;
        }

        return _dispatcher.InvokeAsync(action, DispatcherPriority.Normal, cancellationToken).Task;
    }


    public Task<TResult> InvokeAsync<TResult>(Func<TResult> func)
    {
        if (_dispatcher.HasShutdownStarted)
        {
            // Once shutdown has begun the function is not run and the task yields
            // default(TResult), for example null for a reference type or 0 for an int.
            return Task.FromResult<TResult>(default);
        }

        return !_dispatcher.CheckAccess()
            ? _dispatcher.InvokeAsync(func, DispatcherPriority.Normal).Task
            : Task.FromResult(func());
    }


    public ISwitchToUiAwaitable SwitchToUiAsync()
    {
        return new SwitchToUiAwaitable(_dispatcher);
    }


    public IScheduler Scheduler => _scheduler;


    public class CheckAccessDispatcherScheduler(Dispatcher dispatcher) : DispatcherScheduler(dispatcher)
    {
        public override IDisposable Schedule<TState>(
            TState state,
            Func<IScheduler, TState, IDisposable> action)
        {
            // Already on the dispatcher thread, the action runs immediately instead of being
            // queued.
            if (Dispatcher.CheckAccess())
            {
                return action(this, state);
            }

            return base.Schedule(state, action);
        }
    }


    public struct SwitchToUiAwaitable(Dispatcher dispatcher) : ISwitchToUiAwaitable
    {
        public ISwitchToUiAwaitable GetAwaiter()
        {
            return this;
        }


        public void GetResult()
        {
        }


        /// <summary>
        /// This is true on the UI thread, so await continues synchronously without dispatching.
        /// </summary>
        public bool IsCompleted => dispatcher.CheckAccess();


        public void OnCompleted(Action continuation)
        {
            // Once shutdown has begun the continuation is never scheduled, so the awaiting method
            // does not resume.
            if (!dispatcher.HasShutdownStarted)
            {
                _ = dispatcher.BeginInvoke(continuation);
            }
        }
    }
}
