/*
 * Dictionary of scope properties handed to BeginScope. Begin opens it and, if EnsureTraceId was
 * called, adds a trace id only when the current async flow has none.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Trace;

namespace Pelravel.Responder.Infrastructure.Logging.Scope;

[DebuggerStepThrough]
public partial class LogScope : Dictionary<string, object>, ILogScope
{
    private readonly ILogger _logger;
    private bool _addedTraceId = false;
    private bool _ensureTraceId = false;

    public LogScope(ILogger logger)
    {
        _logger = logger;
    }

    public IDisposable Begin()
    {
        var scope = _logger.BeginScope(this);

        if (_ensureTraceId)
        {
            TraceIdManager.EnsureTraceId(AddTraceId);
        }

        return new LogScopeDisposable(scope, _addedTraceId);
    }

    public ILogScope EnsureTraceId()
    {
        _ensureTraceId = true;

        return this;
    }

    private void AddTraceId(string traceId)
    {
        AddProperty("traceId", traceId);
        // Marks this scope as the owner of the trace id, so LogScopeDisposable clears it; an id
        // inherited from an outer flow is left alone.
        _addedTraceId = true;
    }
}
