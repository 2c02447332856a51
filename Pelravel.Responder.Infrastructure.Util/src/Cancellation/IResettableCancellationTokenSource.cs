/*
 * Cancellation source contract that can be reset for reuse and can link its token with a caller's
 * token.
 */
using System;
using System.Threading;

namespace Pelravel.Responder.Infrastructure.Util.Cancellation
{
    public interface IResettableCancellationTokenSource : IDisposable
    {
        bool IsCancellationRequested { get; }
        CancellationToken Token { get; }

        void Cancel();
        void Reset();
        CancellationToken GetLinkedToken(CancellationToken token);
    }
}
