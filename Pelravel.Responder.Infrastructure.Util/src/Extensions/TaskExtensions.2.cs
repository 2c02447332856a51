/*
 * Lets a caller stop awaiting a task when a token is cancelled, without stopping the task itself.
 * Each method races the task against a TaskCompletionSource that the token's callback cancels.
 * Whichever finishes first is awaited, so the caller gets the task's result or exception, or a
 * TaskCanceledException. The registration is disposed afterwards so the callback does not stay
 * attached to a long-lived token.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class TaskExtensions
{
    /// <summary>
    /// Waits for the completion of the specified task asynchronously, with support for cancellation.
    /// </summary>
    /// <param name="task">The task to wait for completion.</param>
    /// <param name="cancellationToken">The cancellation token to observe. If the token is triggered, the awaiting will be cancelled.</param>
    /// <returns>A task representing the asynchronous operation.</returns>
    public static async Task WaitAsync(this Task task, CancellationToken cancellationToken)
    {
        // A token that can never be cancelled, such as CancellationToken.None, skips the race and
        // awaits the task directly.
        if (cancellationToken.CanBeCanceled)
        {
            var cancellationTaskSource = new TaskCompletionSource<object>();
            // If the token is already cancelled, Register runs the callback at once, so the race
            // ends immediately in cancellation.
            var registration = cancellationToken.Register(() => cancellationTaskSource.TrySetCanceled());

            try
            {
                var cancellationTask = cancellationTaskSource.Task;

                // The inner await yields the winning task, and the outer await unwraps it,
                // rethrowing a fault or cancellation. When cancellation wins, the original task
                // keeps running and its later outcome is not observed here.
                await (await Task.WhenAny(task, cancellationTask).ConfigureAwait(false)).ConfigureAwait(false);
            }
            finally
            {
                await registration.DisposeAsync();
            }
        }
        else
        {
            await task.ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Waits for the completion of the specified task asynchronously and retrieves its result, with support for cancellation.
    /// </summary>
    /// <typeparam name="TResult">The type of the result produced by the task.</typeparam>
    /// <param name="task">The task to wait for completion.</param>
    /// <param name="cancellationToken">The cancellation token to observe. If the token is triggered, the awaiting will be cancelled.</param>
    /// <returns>A task representing the asynchronous operation. The task result contains the result of the task if it completes before cancellation is requested.</returns>
    public static async Task<TResult> WaitAsync<TResult>(this Task<TResult> task, CancellationToken cancellationToken)
    {
        if (cancellationToken.CanBeCanceled)
        {
            // The source is typed TResult so that both tasks are Task<TResult> and the winner of
            // WhenAny can be awaited for a TResult directly.
            var cancellationTaskSource = new TaskCompletionSource<TResult>();
            var registration = cancellationToken.Register(() => cancellationTaskSource.TrySetCanceled());

            try
            {
                var putResultTask = task;
                var cancelTask = cancellationTaskSource.Task;

                return await (await Task.WhenAny(putResultTask, cancelTask).ConfigureAwait(false)).ConfigureAwait(false);
            }
            finally
            {
                await registration.DisposeAsync();
            }
        }

        // Reached only for tokens that cannot be cancelled, because the branch above always
        // returns or throws.
        return await task.ConfigureAwait(false);
    }
}
