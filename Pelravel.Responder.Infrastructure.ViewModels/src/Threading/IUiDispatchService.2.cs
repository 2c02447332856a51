/*
 * UI-thread dispatch contract: IsRunningOnUiThread checks the current thread, InvokeAsync runs an
 * action or function there, optionally cancellable, and SwitchToUiAsync returns an awaitable, with
 * an Rx IScheduler also exposed.
 */
using System.Reactive.Concurrency;

namespace Pelravel.Responder.Infrastructure.ViewModels.Threading
{
    public interface IUiDispatchService
    {
        IScheduler Scheduler { get; }

        bool IsRunningOnUiThread();

        Task InvokeAsync(Action action);

        Task InvokeAsync(Action action, CancellationToken cancellationToken);

        Task<TResult> InvokeAsync<TResult>(Func<TResult> func);

        ISwitchToUiAwaitable SwitchToUiAsync();
    }
}
