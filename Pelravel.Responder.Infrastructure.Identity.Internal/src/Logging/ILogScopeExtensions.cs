/*
 * Adds a session task's id and the trace id of the code that started it to a log scope, returning
 * the scope for further chaining.
 */
using System.Diagnostics;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Infrastructure.Identity.Internal.Logging;

public static class ILogScopeExtensions
{
    [DebuggerStepThrough]
    public static ILogScope SessionTask(this ILogScope scope, string sessionTaskId, string parentTraceId)
    {
        return scope
            .AddProperty("sessionTaskId", sessionTaskId)
            .AddProperty("parentTraceId", parentTraceId);
    }
}
