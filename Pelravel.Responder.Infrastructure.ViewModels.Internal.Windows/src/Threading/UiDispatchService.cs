/*
 * Routes view-model work onto the WPF UI thread through one Dispatcher captured at construction,
 * and offers an Rx scheduler that posts through that same dispatcher for Rx pipelines. The
 * synchronous-delegate InvokeAsync overloads run inline when already on the UI thread and
 * otherwise queue at Normal priority. The async-delegate overloads instead await SwitchToUiAsync,
 * so the rest of the method resumes on the UI thread. SwitchToUiAsync and ContinueOnUiAsync only
 * build VoidContinueOnUiTask or ValueContinueOnUiTask objects, and the thread hop happens when
 * those are awaited.
 */
using Microsoft.Extensions.Logging;

using Pelravel.Responder.Infrastructure.ViewModels.Threading;

using System;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Threading;

public class UiDispatchService : IUiDispatchService
{
    private readonly ILogger<UiDispatchService> _logger;
    private readonly Dispatcher                 _dispatcher;
    private readonly IScheduler                 _scheduler;

    /// <summary>
    /// Binds to the running application's dispatcher, so constructing this before
    /// Application.Current exists throws; the protected constructor lets a subclass supply another
    /// dispatcher.
    /// </summary>
    public UiDispatchService(ILogger<UiDispatchService> logger) : this(logger, Application.Current.Dispatcher)
    {
    }

    protected UiDispatchService(ILogger<UiDispatchService> logger, Dispatcher dispatcher)
    {
        _logger     = logger;
        _dispatcher = dispatcher;

        // Built once, so every Rx subscription that uses Scheduler is queued onto the same
        // dispatcher as the InvokeAsync calls.
        _scheduler = new SynchronizationContextScheduler(new DispatcherSynchronizationContext(_dispatcher));
    }

    protected Dispatcher Dispatcher { get { return _dispatcher; } }

    public IScheduler Scheduler => _scheduler;

    //*************************************************************************************
    // Returns true if _dispatcher.CheckAccess() is true, else false indicating calling thread
    //   does not have access.
    //*************************************************************************************
    public bool IsRunningOnUiThread()
    {
        return _dispatcher.CheckAccess();
    }

    //*************************************************************************************
    // Method checks if currently running on UI thread, logs warning if not.
    //*************************************************************************************
    public virtual void AssertIsRunningOnUiThread(string? message = null)
    {
        if (!IsRunningOnUiThread())
        {
            _logger.LogWarning("Must be on UI thread: {Message}", message);
        }
    }

    public Task InvokeAsync(Action action, CancellationToken cancellationToken = default)
    {
        // Once shutdown has begun the action is skipped and a completed task is returned, so
        // callers see success although nothing ran.
        if (_dispatcher.HasShutdownStarted)
        {
            return Task.CompletedTask;
        }
        // Running inline avoids waiting behind queued dispatcher work; any exception then
        // propagates synchronously from this call rather than through the returned task.
        if (_dispatcher.CheckAccess())
        {
            action();
            return Task.CompletedTask;
        }
        // Off the UI thread the action is queued, and the returned task completes after it runs,
        // faults with its exception, or is canceled if the token fires before it starts.
        var dispatcherOperation = _dispatcher.InvokeAsync(action, DispatcherPriority.Normal, cancellationToken);
        return dispatcherOperation.Task;
    }

    public Task<TResult?> InvokeAsync<TResult>(Func<TResult> func, CancellationToken cancellationToken = default)
    {
        // During shutdown func is never called and default(TResult) comes back, for example 0 for
        // int or null for a reference type, which callers cannot tell apart from a real result.
        if (_dispatcher.HasShutdownStarted)
        {
            return Task.FromResult((TResult?)default);
        }
        if (_dispatcher.CheckAccess())
        {
            TResult? result = func();
            return Task.FromResult<TResult?>(result);
        }
        var dispatcherOperation = _dispatcher.InvokeAsync(func, DispatcherPriority.Normal, cancellationToken);
        return dispatcherOperation.Task;
    }

    //*************************************************************************************
    // Methods below mimic those available with async / await work, providing an easy to
    //   use API to handle thread switching.
    //
    // Developers must access based upon if source task returns a result or not.
    //*************************************************************************************
    public async Task InvokeAsync(Func<Task> operation, CancellationToken cancellationToken = default)
    {
        // The token is checked before the hop and again after resuming, because the switch may
        // wait behind other dispatcher work; it is not passed to operation, which must watch it
        // itself.
        cancellationToken.ThrowIfCancellationRequested();

        // await within UI mimics configureAwait(false) semantics, but without the
        //   complicated nature of using configurawaitAwait(false) with respect to exception
        //   handling.
        await SwitchToUiAsync();

        cancellationToken.ThrowIfCancellationRequested();

        // Upon resume on UI thread, execute our operation.
        await operation();
    }

    public async Task<TResult?> InvokeAsync<TResult>(Func<Task<TResult?>> operation, CancellationToken cancellationToken = default)
    {
        // Same two cancellation checks as the non-generic overload, with operation's result
        // returned after it runs on the UI thread.
        cancellationToken.ThrowIfCancellationRequested();

        // await within UI mimics configureAwait(false) semantics, but without the
        //   complicated nature of using configurawaitAwait(false) with respect to exception
        //   handling.
        await SwitchToUiAsync();

        cancellationToken.ThrowIfCancellationRequested();

        // Upon resume on UI thread, execute our operation.
        return await operation();
    }

    //*************************************************************************************
    // Method allows caller to continue execution on UI thread after awaiting, such as:
    //
    //   await uiDispatchService.SwitchToUiAsync();
    //
    // Always returns a Task object that does not have a result.
    //*************************************************************************************
    public IContinueOnUiTask SwitchToUiAsync()
    {
        // Wraps an already completed task, so awaiting it only moves execution to the UI thread,
        // or continues inline when already there.
        return new VoidContinueOnUiTask(_dispatcher);
    }

    //*************************************************************************************
    // Method allows caller to continue execution on UI thread after awaiting, such as:
    //
    //   var result = await uiDispatchService.SwitchToUiAsync(result);
    //
    // Always returns a Task object that is of type T.
    //*************************************************************************************
    public IContinueOnUiTask<TResult> SwitchToUiAsync<TResult>(TResult result)
    {
        // The value is wrapped in a completed task, so awaiting with 42 resumes on the UI thread
        // and yields 42.
        return new ValueContinueOnUiTask<TResult>(_dispatcher, result);
    }

    //*************************************************************************************
    // Method allows caller to continue execution on UI thread after awaiting previously
    //   created task function, such as:
    //
    //   var originalTask = SomeMethodDoingThreadedWork();
    //
    //   // Any code before continuing on the UI thread.
    //
    //   await uiDispatchService.ContinueOnUiAsync(originalTask);
    //
    // Always returns a Task object that does not have a result.
    //*************************************************************************************
    public IContinueOnUiTask ContinueOnUiAsync(Task task)
    {
        // Awaiting waits for task, rethrows its exception if it faulted, and only then resumes on
        // the UI thread.
        return new VoidContinueOnUiTask(_dispatcher, task);
    }

    //*************************************************************************************
    // Method allows caller to continue execution on UI thread after awaiting previously
    //   created task function, such as:
    //
    //   var originalTask = SomeMethodDoingThreadedWork();
    //
    //   // Any code before continuing on the UI thread.
    //
    //   var result = await uiDispatchService.ContinueOnUiAsync(originalTask);
    //
    // Always returns a Task object that is of type T.
    //*************************************************************************************
    public IContinueOnUiTask<TResult> ContinueOnUiAsync<TResult>(Task<TResult> task)
    {
        // As above, but the await also yields the task's result on the UI thread.
        return new ValueContinueOnUiTask<TResult>(_dispatcher, task);
    }
}
