/*
 * Implements the awaiter pattern so that code after an await resumes on the UI dispatcher's thread
 * once the wrapped task finishes. The object is its own awaiter. The compiler reads IsCompleted,
 * registers OnCompleted when that is false, and finally calls GetResult, which returns or rethrows
 * the wrapped task's outcome.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Threading;

using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Threading;

internal class VoidContinueOnUiTask : IContinueOnUiTask, IAwaitable
{
    private readonly Dispatcher _dispatcher;
    private readonly Task       _task;

    public VoidContinueOnUiTask(Dispatcher dispatcher) : this(dispatcher, Task.CompletedTask)
    {
    }

    public VoidContinueOnUiTask(Dispatcher dispatcher, Task task)
    {
        _dispatcher = dispatcher;
        _task       = task;
    }

    private TaskAwaiter TaskAwaiter { get { return _task.GetAwaiter(); } }

    //*************************************************************************************
    // Methods below are required by awaiter (awaitable) contract.
    //*************************************************************************************
    public IAwaitable GetAwaiter()
    {
        return this;
    }

    public void GetResult()
    {
        // Rethrows the wrapped task's exception, or throws for cancellation, at the point of the
        // await.
        TaskAwaiter.GetResult();
    }

    public bool IsCompleted
    {
        get
        {
            // Only on the UI thread can a finished task let the await continue inline; on any
            // other thread this answers false so that OnCompleted can move the continuation.
            if (_dispatcher.CheckAccess())
            {
                return TaskAwaiter.IsCompleted;
            }

            // Must switch back to the UI thread in order to continue, return false.
            return false;
        }
    }

    public void OnCompleted(Action continuation)
    {
        if (TaskAwaiter.IsCompleted)
        {
            HandleContinuationOnUiThread();
        }
        else
        {
            // Defers the hop until the task finishes; the local handler then runs inline if that
            // point is already on the UI thread.
            TaskAwaiter.OnCompleted(HandleContinuationOnUiThread);
        }

        //***********************************************************************
        // Local method for handling continuation on UI thread.
        //***********************************************************************
        void HandleContinuationOnUiThread()
        {
            // Handle if we are already on the UI thread, just run continuation
            if (_dispatcher.CheckAccess())
            {
                continuation();
            }
            else
            {
                // Handle the scenario where we were previously on a different thread and when
                //   returning from our awaiter still need to run on the UI thread.
                if (!_dispatcher.HasShutdownStarted)
                {
                    // Posts the continuation to the UI queue; once shutdown has begun it is not
                    // posted, so the awaiting method does not resume.
                    _dispatcher.BeginInvoke(continuation);
                }
            }
        }
    }
}
