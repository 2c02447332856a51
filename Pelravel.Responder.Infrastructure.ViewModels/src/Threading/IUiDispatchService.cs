/*
 * UI-thread dispatch contract. It offers a thread check and assertion, InvokeAsync overloads that
 * take a delegate and return a Task, awaitables from SwitchToUiAsync and ContinueOnUiAsync, and an
 * Rx IScheduler for observables.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.ViewModels.Threading
{
    public interface IUiDispatchService
    {
        bool IsRunningOnUiThread();

        void AssertIsRunningOnUiThread(string? message = null);

        Task InvokeAsync(Action action, CancellationToken cancellationToken = default);
        
        Task<TResult> InvokeAsync<TResult>(Func<TResult> func, CancellationToken cancellationToken = default);

        /// <summary>
        /// An async lambda such as async () =&gt; await x binds to this Func&lt;Task&gt; overload
        /// rather than to the Action one, so the returned Task covers the awaited work.
        /// </summary>
        Task InvokeAsync(Func<Task> operation, CancellationToken cancellationToken = default);

        Task<TResult> InvokeAsync<TResult>(Func<Task<TResult>> operation, CancellationToken cancellationToken = default);
        
        IContinueOnUiTask SwitchToUiAsync();

        IContinueOnUiTask<TResult> SwitchToUiAsync<TResult>(TResult result);

        IContinueOnUiTask ContinueOnUiAsync(Task task);

        IContinueOnUiTask<TResult> ContinueOnUiAsync<TResult>(Task<TResult> task);

        IScheduler Scheduler { get;  }
    }
}
