/*
 * Runs work while holding one count of a SemaphoreSlim, in synchronous, asynchronous,
 * result-returning and token-passing forms. Every variant waits first and releases in a finally
 * block, so the count is returned even when the work throws, and the exception still reaches the
 * caller. If the wait itself is cancelled, OperationCanceledException is thrown before the try, so
 * nothing is released that was not taken. A semaphore with a count of one gives mutual exclusion
 * around the work.
 */
using System.Diagnostics;

namespace Pelravel.Responder.Infrastructure.Util.Extensions;

[DebuggerStepThrough]
public static class SemaphoreSlimExtensions
{
    public static async Task<bool> TryRunAsync(this SemaphoreSlim semaphore, Func<Task> task, TimeSpan timeout)
    {
        // WaitAsync(timeout) gives false when no count frees up in time; the work is then skipped,
        // so true means the work ran to completion. A zero timeout tries only once, and
        // Timeout.InfiniteTimeSpan waits forever.
        if (await semaphore.WaitAsync(timeout))
        {
            try
            {
                await task();
                return true;
            }
            finally
            {
                semaphore.Release();
            }
        }

        return false;
    }

    public static async Task RunAsync(this SemaphoreSlim semaphore, Func<Task> task, CancellationToken cancellationToken = default)
    {
        // SemaphoreSlim does not track owners. With a count of one, calling any of these on the
        // same semaphore from inside the work waits on itself and never finishes.
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            await task();
        }
        finally
        {
            semaphore.Release();
        }
    }

    public static async Task<T> RunAsync<T>(this SemaphoreSlim semaphore, Func<Task<T>> task, CancellationToken cancellationToken = default)
    {
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            return await task();
        }
        finally
        {
            semaphore.Release();
        }
    }

    public static async Task RunAsync(this SemaphoreSlim semaphore, Func<CancellationToken, Task> task, CancellationToken cancellationToken)
    {
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            // The same token guards both the wait and the work, so cancelling it can stop either
            // step.
            await task(cancellationToken);
        }
        finally
        {
            semaphore.Release();
        }
    }

    public static async Task RunAsync<T>(this SemaphoreSlim semaphore, Func<T, CancellationToken, Task> task, T parameter, CancellationToken cancellationToken)
    {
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

    public static async Task<T> RunAsync<T>(this SemaphoreSlim semaphore, Func<CancellationToken, Task<T>> task, CancellationToken cancellationToken)
    {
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

    public static async Task<T> RunAsync<T>(this SemaphoreSlim semaphore, Func<T> func, CancellationToken cancellationToken = default)
    {
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            // The function runs synchronously inside the lock; only the wait is asynchronous.
            return func();
        }
        finally
        {
            semaphore.Release();
        }
    }

    public static async Task RunAsync(this SemaphoreSlim semaphore, Action action, CancellationToken cancellationToken = default)
    {
        await semaphore.WaitAsync(cancellationToken);
        try
        {
            action();
        }
        finally
        {
            semaphore.Release();
        }
    }

    public static T Run<T>(this SemaphoreSlim semaphore, Func<T> func)
    {
        // Blocks the calling thread until a count is free, with no timeout or cancellation.
        semaphore.Wait();
        try
        {
            return func();
        }
        finally
        {
            semaphore.Release();
        }
    }

    public static void Run(this SemaphoreSlim semaphore, Action action)
    {
        semaphore.Wait();
        try
        {
            action();
        }
        finally
        {
            semaphore.Release();
        }
    }
}
