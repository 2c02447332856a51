/*
 * Lets a caller stop waiting for a task when a token fires, without cancelling the task itself,
 * which keeps running.
 */
namespace Pelravel.Responder.Infrastructure.Util.Extensions;

public static class TaskExtensions
{
    public static async Task WaitAsync(this Task task, CancellationToken cancellationToken)
    {
        if (cancellationToken.CanBeCanceled)
        {
            var cancellationTask = new TaskCompletionSource<bool>();
            var registration = cancellationToken.Register(() => cancellationTask.TrySetCanceled());

            // Disposing the registration detaches the callback once the wait ends, whichever side
            // won.
            await using var _ = registration;

            // WhenAny returns whichever finishes first. Awaiting that winner rethrows the task's
            // exception, or TaskCanceledException if the token fired first.
            await (await Task.WhenAny(task, cancellationTask.Task).ConfigureAwait(false)).ConfigureAwait(false);
        }
        else
        {
            // A token that can never be canceled, such as CancellationToken.None, takes the plain
            // await.
            await task.ConfigureAwait(false);
        }
    }

    public static async Task<TResult> WaitAsync<TResult>(this Task<TResult> task, CancellationToken cancellationToken)
    {
        if (cancellationToken.CanBeCanceled)
        {
            var cancellationTask = new TaskCompletionSource<TResult>();
            var registration = cancellationToken.Register(() => cancellationTask.TrySetCanceled());

            await using var _ = registration;

            return await (await Task.WhenAny(task, cancellationTask.Task).ConfigureAwait(false)).ConfigureAwait(false);
        }
        else
        {
            return await task.ConfigureAwait(false);
        }
    }
}
