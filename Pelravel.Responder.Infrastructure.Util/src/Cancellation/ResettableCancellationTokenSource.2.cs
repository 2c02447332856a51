/*
 * Wraps a CancellationTokenSource that can be reused after cancellation. Reset recycles the
 * current source when possible and otherwise swaps in a new one, and a lock guards every access to
 * the current source.
 */
using System.Threading;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.Infrastructure.Util.Cancellation
{
    public class ResettableCancellationTokenSource : IResettableCancellationTokenSource
    {
        private readonly object _lock = new();
        private CancellationTokenSource _source = new();

        public bool IsCancellationRequested => Source.IsCancellationRequested;
        public CancellationToken Token => Source.Token;

        private CancellationTokenSource Source
        {
            get
            {
                lock (_lock)
                {
                    return _source;
                }
            }
        }

        public void Cancel()
        {
            lock (_lock)
            {
                _source.Cancel();
            }
        }

        public void Reset()
        {
            lock (_lock)
            {
                // TryReset fails once the source is cancelled, so the source is disposed and
                // replaced. Tokens handed out earlier stay cancelled, while Token now returns the
                // new source's token.
                if (!_source.TryReset())
                {
                    _source.Dispose();
                    _source = new CancellationTokenSource();
                }
            }
        }

        public CancellationToken GetLinkedToken(CancellationToken token)
        {
            // Token is read at call time, so after Reset the link is to the new source.
            return Token.CreateTokenLinkedWith(token);
        }

        public void Dispose()
        {
            Source.Dispose();
        }
    }
}
