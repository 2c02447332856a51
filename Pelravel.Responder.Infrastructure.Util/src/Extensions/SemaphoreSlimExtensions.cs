/*
 * Pairs each acquire of a SemaphoreSlim with exactly one release. Every overload waits first, runs
 * the delegate inside try, and releases in finally, so the count stays balanced whether the
 * delegate returns, throws or is canceled. The asynchronous overloads wait with WaitAsync and can
 * be mixed with the blocking Run overloads on the same semaphore, because all of them take and
 * give back one unit of the same count. The count the semaphore was created with sets how many
 * callers run at once; a count of one makes the sections mutually exclusive.
 */
using System.Diagnostics;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

/// <summary>
/// The debugger does not stop inside these wrappers when stepping.
/// </summary>
[DebuggerStepThrough]
public static class SemaphoreSlimExtensions
{
    /// <summary>
    /// Asynchronously runs the specified task if the semaphore can be acquired within the specified timeout.
    /// </summary>
    /// <remarks>This method ensures that the semaphore is released after the task completes, even if the
    /// task throws an exception. Use this method to control concurrent access to resources when a timeout is
    /// required.</remarks>
    /// <param name="semaphore">The semaphore used to control access to the task execution. Cannot be null.</param>
    /// <param name="task">A function that returns the task to execute if the semaphore is acquired. Cannot be null.</param>
    /// <param name="timeout">The maximum amount of time to wait to acquire the semaphore before giving up.</param>
    /// <returns>A task that represents the asynchronous operation. The task result is <see langword="true"/> if the semaphore
    /// was acquired and the task was executed; otherwise, <see langword="false"/> if the timeout period elapsed before
    /// acquiring the semaphore.</returns>
    public static async Task<bool> TryRunAsync(this SemaphoreSlim semaphore, Func<Task> task, TimeSpan timeout)
    {
        // WaitAsync(timeout) yields false once the timeout passes with no free unit. TimeSpan.Zero
        // only tests the count, Timeout.InfiniteTimeSpan waits without limit, and any other
        // negative timeout throws ArgumentOutOfRangeException.
        if (await semaphore.WaitAsync(timeout))
        {
            try
            {
                // An exception from the delegate is not turned into false. It reaches the caller
                // after the release, so true means the delegate ran to completion.
                await task();
                return true;
            }
            finally
            {
                // This is reached only after a successful wait, so a caller whose wait timed out
                // never releases a unit it does not hold.
                semaphore.Release();
            }
        }
        return false;
    }

    /// <summary>
    /// Asynchronously runs the specified task while acquiring the semaphore, ensuring that access is serialized.
    /// </summary>
    /// <remarks>Use this method to synchronize asynchronous operations that must not overlap. The semaphore
    /// is released automatically after the task completes, even if an exception occurs.</remarks>
    /// <param name="semaphore">The semaphore used to control access to the critical section. Cannot be null.</param>
    /// <param name="task">A function that returns a Task representing the asynchronous operation to execute while holding the semaphore.
    /// Cannot be null.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the semaphore. The default value is None.</param>
    /// <returns>A Task representing the asynchronous operation.</returns>
    public static async Task RunAsync(this SemaphoreSlim semaphore, Func<Task> task, CancellationToken cancellationToken = default)
    {
        // A token that is already canceled, or that is canceled during the wait, throws
        // OperationCanceledException here. That happens before the try, so no release follows a
        // wait that took nothing.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            // The whole returned Task is awaited inside the section, so work after the delegate's
            // first await is still covered. Work the delegate starts without returning it runs
            // outside the section.
            await task();
        }
        finally
        {
            // SemaphoreSlim is not reentrant. With a count of one, a delegate that calls RunAsync
            // again on the same semaphore waits on itself forever.
            semaphore.Release();
        }
    }

    /// <summary>
    /// Asynchronously executes the specified task while acquiring the semaphore, ensuring that access is serialized
    /// for critical sections.
    /// </summary>
    /// <remarks>Use this method to synchronize access to a resource or critical section among multiple
    /// asynchronous operations. The semaphore is released automatically after the task completes, even if an exception
    /// occurs.</remarks>
    /// <param name="semaphore">The semaphore controlling access to the critical section. Only one asynchronous operation can acquire the
    /// semaphore at a time.</param>
    /// <param name="task">A function that returns a task to execute while the semaphore is held. The task represents the work to be
    /// performed inside the critical section.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the semaphore. The default value is None.</param>
    /// <returns>A task that represents the asynchronous operation. The task result is the value returned by the specified task.</returns>
    public static async Task<T> RunAsync<T>(this SemaphoreSlim semaphore, Func<Task<T>> task, CancellationToken cancellationToken = default)
    {
        // This token governs only the wait; once the unit is taken, the delegate runs without
        // seeing it.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            // The result is obtained before finally runs, so the semaphore is already free when
            // the caller receives the value or the exception.
            return await task();
        }
        finally
        {
            semaphore.Release();
        }
    }

    /// <summary>
    /// Asynchronously executes the specified task while acquiring the semaphore, ensuring that access is serialized
    /// for critical sections.
    /// </summary>
    /// <remarks>Use this method to synchronize access to a resource or code path among multiple asynchronous
    /// operations. The semaphore is released automatically after the task completes, even if the operation is
    /// canceled.</remarks>
    /// <param name="semaphore">The semaphore controlling access to the critical section. Only one operation can hold the semaphore at a
    /// time.</param>
    /// <param name="task">A function that returns a task to execute once the semaphore is acquired. The function receives a cancellation
    /// token that can be used to cancel the task.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the semaphore or the execution of the task.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public static async Task RunAsync(this SemaphoreSlim semaphore, Func<CancellationToken, Task> task, CancellationToken cancellationToken)
    {
        // The same token serves the wait and the delegate, so one cancellation stops whichever
        // stage is in progress.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            // If the delegate responds to cancellation by throwing, the finally block still
            // releases, so a canceled section never leaves the count reduced.
            await task(cancellationToken);
        }
        finally
        {
            semaphore.Release();
        }
    }

    /// <summary>
    /// Asynchronously executes the specified task while holding the semaphore, ensuring exclusive access for the
    /// duration of the operation.
    /// </summary>
    /// <remarks>Use this method to serialize access to a shared resource or code section across multiple
    /// asynchronous operations. The semaphore is released automatically after the task completes, even if an exception
    /// occurs.</remarks>
    /// <typeparam name="T">The type of the parameter to pass to the task.</typeparam>
    /// <param name="semaphore">The semaphore controlling access to the critical section. Must not be null.</param>
    /// <param name="task">A delegate representing the asynchronous operation to execute while holding the semaphore. Must not be null.</param>
    /// <param name="parameter">The parameter to pass to the task.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the semaphore or the execution of the task.</param>
    /// <returns>A task that represents the asynchronous operation.</returns>
    public static async Task RunAsync<T>(this SemaphoreSlim semaphore, Func<T, CancellationToken, Task> task, T parameter, CancellationToken cancellationToken)
    {
        // The argument travels with the call, so the delegate does not need to capture it in a
        // closure.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            await task(parameter, cancellationToken);
        }
        finally
        {
            semaphore.Release();
        }
    }

    /// <summary>
    /// Asynchronously runs the specified task while holding the semaphore, ensuring exclusive access for the duration
    /// of the operation.
    /// </summary>
    /// <remarks>Use this method to serialize access to a shared resource or code section across multiple
    /// asynchronous operations. The semaphore is released automatically after the task completes, even if an exception
    /// occurs.</remarks>
    /// <typeparam name="T">The type of the result produced by the task.</typeparam>
    /// <param name="semaphore">The semaphore used to control access to the critical section during task execution.</param>
    /// <param name="task">A delegate representing the asynchronous operation to execute while holding the semaphore. The task receives a
    /// cancellation token.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the semaphore or the execution of the task.</param>
    /// <returns>A task that represents the asynchronous operation. The value of the TResult parameter contains the result
    /// produced by the specified task.</returns>
    public static async Task<T> RunAsync<T>(this SemaphoreSlim semaphore, Func<CancellationToken, Task<T>> task, CancellationToken cancellationToken)
    {
        // Combines the result-returning form with token passing: the token reaches the delegate,
        // and its value or exception appears after the release.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            return await task(cancellationToken);
        }
        finally
        {
            semaphore.Release();
        }
    }

    /// <summary>
    /// Executes the specified function within the context of the semaphore, ensuring that access is synchronized
    /// asynchronously.
    /// </summary>
    /// <remarks>Use this method to serialize access to a resource or code section across multiple threads.
    /// The semaphore is released automatically after the function completes, even if an exception occurs.</remarks>
    /// <typeparam name="T">The type of the result returned by the function.</typeparam>
    /// <param name="semaphore">The semaphore that controls access to the critical section.</param>
    /// <param name="func">A function to execute while holding the semaphore. The function must not be null.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the semaphore. The default value is None.</param>
    /// <returns>A task that represents the asynchronous operation. The result of the task is the value returned by the
    /// specified function.</returns>
    public static async Task<T> RunAsync<T>(this SemaphoreSlim semaphore, Func<T> func, CancellationToken cancellationToken = default)
    {
        // When a unit is free, WaitAsync completes at once and func runs synchronously on the
        // caller's thread. Otherwise func runs on whichever thread resumes this method.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            // The result is returned as is, not awaited; if T is itself a Task, that task may
            // still be running after the release.
            return func();
        }
        finally
        {
            semaphore.Release();
        }
    }

    /// <summary>
    /// Executes the specified action while acquiring the semaphore, ensuring that access is serialized asynchronously.
    /// </summary>
    /// <remarks>Use this method to ensure that only one asynchronous operation at a time can access a critical section
    /// protected by the semaphore. The semaphore is released automatically after the action completes, or if the
    /// operation is canceled.</remarks>
    /// <param name="semaphore">The semaphore used to synchronize access to the action. Only one caller can acquire the semaphore at a time.</param>
    /// <param name="action">The action to execute while the semaphore is held. Cannot be null.</param>
    /// <param name="cancellationToken">A cancellation token that can be used to cancel the wait for the semaphore. The default value is None.</param>
    /// <returns>A Task that represents the asynchronous operation.</returns>
    public static async Task RunAsync(this SemaphoreSlim semaphore, Action action, CancellationToken cancellationToken = default)
    {
        // The token cancels only the wait; once the unit is held, action runs to completion
        // without checking the token.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            // action runs synchronously inside the section, so long work here holds both the unit
            // and the thread until it returns.
            action();
        }
        finally
        {
            semaphore.Release();
        }
    }

    /// <summary>
    /// Executes the specified function while holding the semaphore, ensuring exclusive access for the duration of the
    /// function execution.
    /// </summary>
    /// <remarks>Use this method to serialize access to a resource or code section among multiple threads. The
    /// semaphore is released automatically after the function completes, even if an exception occurs.</remarks>
    /// <typeparam name="T">The type of the result returned by the function.</typeparam>
    /// <param name="semaphore">The semaphore used to control access to the critical section.</param>
    /// <param name="func">A function to execute while the semaphore is held. This function cannot be null.</param>
    /// <returns>The result of invoking the specified function.</returns>
    public static T Run<T>(this SemaphoreSlim semaphore, Func<T> func)
    {
        // Wait() blocks the calling thread with no timeout and no token, so the call cannot be
        // abandoned once it starts waiting.
        semaphore.Wait();
        try
        {
            // Blocking here while an asynchronous holder needs this same thread to resume, such as
            // a UI thread, leaves each waiting on the other.
            return func();
        }
        finally
        {
            semaphore.Release();
        }
    }

    /// <summary>
    /// Executes the specified action while holding the semaphore, ensuring exclusive access for the duration of the
    /// action.
    /// </summary>
    /// <remarks>Use this method to serialize access to a shared resource or code section across multiple
    /// threads. The semaphore is released automatically after the action completes, even if an exception
    /// occurs.</remarks>
    /// <param name="semaphore">The semaphore used to control access to the critical section. Must not be null.</param>
    /// <param name="action">The action to execute while the semaphore is held. Must not be null.</param>
    public static void Run(this SemaphoreSlim semaphore, Action action)
    {
        // Performs the same blocking wait as Run<T>, for work that has no result.
        semaphore.Wait();
        try
        {
            action();
        }
        finally
        {
            // Release throws SemaphoreFullException if it would push the count above the maximum
            // set at creation, which can happen only when other code released without a matching
            // wait.
            semaphore.Release();
        }
    }


}
