/*
 * Fluent helpers that put user-action properties on a log scope. Each returns the scope, so calls
 * chain, as in EndUserAction().OperationSuccess().
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System.Diagnostics;

namespace Pelravel.Responder.Infrastructure.ViewModels.Logging;
    
[DebuggerStepThrough]
public static class ILogScopeExtensions
{
    /// <summary>
    /// Stored under the "userAction" key.
    /// </summary>
    public static ILogScope UserAction(this ILogScope scope, UserAction action)
    {
        return scope.AddProperty("userAction", action);
    }
    
    public static ILogScope StartUserAction(this ILogScope scope)
    {
        return scope.EventType("StartUserAction");
    }

    public static ILogScope EndUserAction(this ILogScope scope)
    {
        return scope.EventType("EndUserAction");
    }
}
