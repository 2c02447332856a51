/*
 * Queues login operations after cancelling the previous one, with and without a result; each
 * operation receives a cancellation token, and an optional callback can configure the source
 * behind it.
 */
namespace Pelravel.Responder.Core.Login.Internal.Login;

public interface ILoginQueuer
{
    Task<T> CancelPreviousAndQueueAsync<T>(
        Func<CancellationToken, Task<T>> operation,
        Action<CancellationTokenSource>? cancellationConfiguration = null
    );

    Task CancelPreviousAndQueueAsync(
        Func<CancellationToken, Task> operation,
        Action<CancellationTokenSource>? cancellationConfiguration = null
    );
}
