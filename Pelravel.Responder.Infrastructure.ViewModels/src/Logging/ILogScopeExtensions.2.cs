/*
 * Fluent helpers that tag an ILogScope with a userAction property or with a StartUserAction or
 * EndUserAction event type. Each returns what the underlying call returns, so calls can be
 * chained, and DebuggerStepThrough makes the debugger step over them.
 */
using System.Diagnostics;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;

namespace Pelravel.Responder.Infrastructure.ViewModels.Logging;

[DebuggerStepThrough]
public static class ILogScopeExtensions
{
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
