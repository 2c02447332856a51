/*
 * Ends a log scope: first clears the async-local trace id, only when this scope created it, then
 * disposes the provider's scope handle, which may be null.
 */
using System.Diagnostics;
using Pelravel.Responder.Infrastructure.Logging.Trace;

namespace Pelravel.Responder.Infrastructure.Logging.Scope;

[DebuggerStepThrough]
public class LogScopeDisposable(IDisposable childDisposable, bool addedTraceId) : IDisposable
{
    private readonly bool _addedTraceId = addedTraceId;
    private readonly IDisposable _childDisposable = childDisposable;

    public virtual void Dispose()
    {
        if (_addedTraceId)
        {
            TraceIdManager.ClearTraceId();
        }
        
        _childDisposable?.Dispose();
    }
} 
