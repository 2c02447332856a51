/*
 * Turns a callback into an IDisposable, so that a using block or a Dispose call runs it; the
 * callback runs again on every Dispose call.
 */
using System;

namespace Pelravel.Responder.Infrastructure.Util.Disposable
{
    public class ActionDisposable : IDisposable
    {
        private readonly Action _action;

        public ActionDisposable(Action action)
        {
            _action = action;
        }

        public void Dispose()
        {
            _action();
        }
    }
}
