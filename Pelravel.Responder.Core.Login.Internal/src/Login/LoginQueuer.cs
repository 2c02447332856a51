/*
 * Runs login and logout operations one at a time and cancels the previously queued operation
 * whenever a new one arrives. Each queue call first cancels and drops the current cancellation
 * source. It then creates a fresh source, lets the caller configure it, and hands the new token to
 * the operation, which runs through the semaphore's RunAsync. Shutdown cancels the latest
 * operation and then waits for the semaphore's single slot.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.Util.LifeCycle;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Core.Login.Internal.Login;

/// <summary>
/// Queues login and logout operations and allows cancellation
/// </summary>
public class LoginQueuer : ILoginQueuer, IShutdownAware
{
    /// <summary>
    /// A single slot, so a later call waits for the running operation instead of running alongside
    /// it.
    /// </summary>
    private readonly SemaphoreSlim _loginOrUnlockSemaphore = new(1, 1);
    /// <summary>
    /// Owns the token of the most recently queued operation; it is replaced on every queue call and
    /// is null only between CancelPrevious and SetupNewCancellation, or after shutdown.
    /// </summary>
    private CancellationTokenSource _loginCancellationTokenSource = new();

    /// <summary>
    /// Queue login and responsible for cancelling piggyback logins/unlocks
    /// </summary>
    /// <param name="operation">The login function</param>
    /// <param name="cancellationConfiguration">Configures cancellation of login</param>
    /// <returns>The async task</returns>
    public async Task<T> CancelPreviousAndQueueAsync<T>(
        Func<CancellationToken, Task<T>> operation,
        Action<CancellationTokenSource> cancellationConfiguration = null)
    {
        // Cancellation comes before waiting on the semaphore, so an earlier operation that still
        // holds the slot sees its token cancelled and the new call can get in sooner.
        var cancellationToken = CancelPreviousAndSetupNewCancellation(cancellationConfiguration);
        return await _loginOrUnlockSemaphore.RunAsync(operation, cancellationToken);
    }

    /// <summary>
    /// Queue login and responsible for cancelling piggyback logins/unlocks
    /// </summary>
    /// <param name="operation">The login function</param>
    /// <param name="cancellationConfiguration">Configures cancellation of login</param>
    /// <returns>The async task</returns>
    public async Task CancelPreviousAndQueueAsync(
        Func<CancellationToken, Task> operation,
        Action<CancellationTokenSource> cancellationConfiguration = null)
    {
        var cancellationToken = CancelPreviousAndSetupNewCancellation(cancellationConfiguration);
        await _loginOrUnlockSemaphore.RunAsync(operation, cancellationToken);
    }

    // Attempt to cancel the last operation and setup a new one
    private CancellationToken CancelPreviousAndSetupNewCancellation(
        Action<CancellationTokenSource> cancellationConfiguration = null)
    {
        CancelPrevious();
        return SetupNewCancellation(cancellationConfiguration);
    }

    private void CancelPrevious()
    {
        // Attempt to cancel an operation using the cached token
        if (_loginCancellationTokenSource != null)
        {
            // Cancel only signals the token; the earlier operation keeps the slot until it
            // observes the cancellation and returns.
            _loginCancellationTokenSource.Cancel();
            _loginCancellationTokenSource = null;
        }
    }

    private CancellationToken SetupNewCancellation(Action<CancellationTokenSource> cancellationConfiguration = null)
    {
        _loginCancellationTokenSource = new ();

        // Allow the consuming code to set up the new cancellation token with a configuration function
        cancellationConfiguration?.Invoke(_loginCancellationTokenSource);

        return _loginCancellationTokenSource.Token;
    }

    /// <summary>
    /// Cancel operations and wait for the queue
    /// </summary>
    /// <returns>The async task</returns>
    public Task ShutdownAsync()
    {
        // Cancel any current login
        CancelPrevious();
        // The acquired slot is not released in this method, so the returned task completes once
        // any running operation has left the queue.
        return _loginOrUnlockSemaphore.WaitAsync();
    }
}
