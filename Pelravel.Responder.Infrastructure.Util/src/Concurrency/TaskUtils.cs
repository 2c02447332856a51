/*
 * Runs an operation with a cancellation token that fires after the given timeout, and disposes the
 * token source once the operation finishes.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Infrastructure.Util.Concurrency;

/// <summary>
/// Helper methods for working with <see cref="Task"/>s.
/// </summary>
public static class TaskUtils
{
    /// <summary>
    /// Timeout task helper.
    /// </summary>
    /// <param name="operation">
    /// Task to which to apply the timeout.
    /// The parameter is a cancellation token set to be canceled after <paramref name="timeout"/>.
    /// </param>
    /// <param name="timeout">Task timeout.</param>
    /// <returns>A task that will timeout after <paramref name="timeout"/>.</returns>
    public static async Task TimeoutTask(Func<CancellationToken, Task> operation, TimeSpan timeout)
    {
        using CancellationTokenSource cts = new(timeout);
        // The timeout only cancels the token; the operation must observe it for the wait to end
        // early.
        await operation(cts.Token);
    }
}
