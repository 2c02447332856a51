/*
 * Keeps a cancellation source that can be reused after cancellation, either by resetting it in
 * place or, when that is refused, by replacing it with a new one. Tokens handed out earlier stay
 * bound to the instance that was current when they were read.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace Pelravel.Responder.Infrastructure.Util.Cancellation
{
    public class ResettableCancellationTokenSource : IResettableCancellationTokenSource
    {
        readonly object _lock = new object();
        CancellationTokenSource _source = new CancellationTokenSource();
        readonly List<IDisposable> _linkedSources = new List<IDisposable>();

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
            lock(_lock)
            {
                _source.Cancel();
            }
        }

        public void CancelAfter(TimeSpan delay)
        {
            lock(_lock)
            {
                _source.CancelAfter(delay);
            }
        }

        public void Reset()
        {
            lock (_lock)
            {
                // TryReset fails once cancellation has been requested, so the cancelled source is
                // disposed and swapped out; tokens taken from it stay cancelled.
                if (!_source.TryReset())
                {
                    _linkedSources.ForEach(x => x.Dispose());
                    _linkedSources.Clear();
                    _source.Dispose();
                    _source = new CancellationTokenSource();
                }
            }
        }

        /// <summary>
        /// Linked sources are kept until Reset replaces the cancelled source or Dispose is called,
        /// so they can be released together, and each one
        /// follows the source that was current at call time.
        /// </summary>
        public CancellationToken GetLinkedToken(CancellationToken token)
        {
            lock (_lock)
            {
                var source = CancellationTokenSource.CreateLinkedTokenSource(_source.Token, token);
                _linkedSources.Add(source);
                return source.Token;
            }
        }

        public void Dispose()
        {
            lock (_lock)
            {
                _source.Dispose();

                _linkedSources.ForEach(x => x.Dispose());
                _linkedSources.Clear();
            }
        }
    }
}
