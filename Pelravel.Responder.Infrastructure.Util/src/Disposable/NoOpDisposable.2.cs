/*
 * An IDisposable whose Dispose does nothing, for callers that require one.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Util.Disposable
{
    public class NoOpDisposable : IDisposable
    {
        public void Dispose()
        {
            // No operation
        }
    }
}
