/*
 * Suppresses execution-context flow only when asked and when it is not already suppressed, so a
 * nested call never undoes an outer suppression. The ActionDisposable wraps Undo, which .NET
 * requires on the suppressing thread.
 */
using Pelravel.Responder.Infrastructure.Util.Disposable;
using System;
using System.Diagnostics;
using System.Threading;

namespace Pelravel.Responder.Infrastructure.Util.AsyncFlow
{
    public static class AsyncFlowSuppressor
    {
        [DebuggerStepThrough]
        public static IDisposable Suppress(bool suppress)
        {
            if(suppress && !ExecutionContext.IsFlowSuppressed())
            {
                var asyncFlowControl = ExecutionContext.SuppressFlow();
                return new ActionDisposable(() => asyncFlowControl.Undo());
            }
            return new NoOpDisposable();
        }
    }
}
