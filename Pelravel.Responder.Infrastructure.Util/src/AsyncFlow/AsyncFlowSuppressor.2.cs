/*
 * Returns a disposable scope that stops execution-context flow when asked, and restores flow when
 * the scope is disposed.
 */
using System.Diagnostics;
using System.Threading;

using Pelravel.Responder.Infrastructure.Util.Disposable;

namespace Pelravel.Responder.Infrastructure.Util.AsyncFlow;

public static class AsyncFlowSuppressor
{
    [DebuggerStepThrough]
    public static IDisposable Suppress(bool suppress)
    {
        // Skips suppression when flow is already suppressed, because SuppressFlow throws in that
        // case; the no-op result then restores nothing.
        if (suppress && !ExecutionContext.IsFlowSuppressed())
        {
            var flowControl = ExecutionContext.SuppressFlow();
            return new ActionDisposable(() => flowControl.Undo());
        }
        else
        {
            return new NoOpDisposable();
        }
    }
}
