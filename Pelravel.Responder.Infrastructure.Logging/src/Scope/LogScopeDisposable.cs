/*
 * Ends a LogScope. It first clears the flow's trace id, but only if that scope created it. It then
 * disposes the logger's scope handle, which may be null.
 */
using System.Diagnostics;
using Pelravel.Responder.Infrastructure.Logging.Trace;

namespace Pelravel.Responder.Infrastructure.Logging.Scope {
    [DebuggerStepThrough]
    public class LogScopeDisposable : IDisposable {
        private readonly bool _addedTraceId;
        private readonly IDisposable? _childDisposable;


        public LogScopeDisposable(IDisposable? childDisposable, bool addedTraceId) {
            _childDisposable = childDisposable;
            _addedTraceId = addedTraceId;
        }

        public virtual void Dispose() {
            if (_addedTraceId) {
                TraceIdManager.ClearTraceId();
            }

            _childDisposable?.Dispose();
        }
    }
}
