/*
 * Carries a result through the same UI-thread hop as its base class. It hides GetAwaiter and
 * GetResult with typed versions, so awaiting this type yields the wrapped task's TResult.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

using System.Threading.Tasks;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Threading;

internal class ValueContinueOnUiTask<TResult> : VoidContinueOnUiTask, IContinueOnUiTask<TResult>, IAwaitable<TResult>
{
    private readonly Task<TResult> _task;

    public ValueContinueOnUiTask(Dispatcher dispatcher, Task<TResult> task) : base(dispatcher, task)
    {
        _task = task;
    }

    public ValueContinueOnUiTask(Dispatcher dispatcher, TResult result) : this(dispatcher, Task.FromResult(result))
    {
    }

    public new IAwaitable<TResult> GetAwaiter()
    {
        return this;
    }

    /// <summary>
    /// Runs only after the task has completed, so reading its result here does not block; a fault
    /// or cancellation is rethrown.
    /// </summary>
    public new TResult GetResult()
    {
        return _task.GetAwaiter().GetResult();
    }
}
