/*
 * Contract for running a login operation after cancelling the previous one, with optional setup of
 * the new cancellation source, in both value-returning and plain forms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Pelravel.Responder.Core.Login.Internal.Login
{
    public interface ILoginQueuer
    {
        Task<T> CancelPreviousAndQueueAsync<T>(
            Func<CancellationToken, Task<T>> operation,
            Action<CancellationTokenSource> cancellationConfiguration = null);

        Task CancelPreviousAndQueueAsync(
            Func<CancellationToken, Task> operation,
            Action<CancellationTokenSource> cancellationConfiguration = null);
    }
}
