/*
 * Logging helpers that tag entries with user-action properties through scopes. One opens a
 * long-lived scope that covers a whole action. The others wrap a single log call in a short scope
 * that marks the start or end of an action. DebuggerStepThrough makes the debugger step over them.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using System;
using System.Diagnostics;

namespace Pelravel.Responder.Infrastructure.ViewModels.Logging;

[DebuggerStepThrough]
public static class ILoggerExtensions
{
    public static ILogScope RegionName(this ILogScope scope, string regionName)
    {
        return scope.AddProperty("regionName", regionName);
    }

    /// <summary>
    /// The caller owns the returned scope and must dispose it; every entry logged until then
    /// carries the action. The configure callback runs after the action property is set, so it can
    /// add further properties.
    /// </summary>
    public static IDisposable BeginUserActionScope(this ILogger logger, UserAction action, Action<ILogScope> configureScopeAction = null)
    {
        return logger.NewScope(s =>
        {
            s.UserAction(action);
            configureScopeAction?.Invoke(s);
        }, true);
    }

    public static void LogStartUserAction(this ILogger logger, string message, params object[] args)
    {
        // The scope is disposed right after the single entry, so the event type applies to that
        // entry only.
        using (logger.NewScope(s =>
        {
            s.StartUserAction();
        }, true))
        {
            logger.LogInformation(message, args);
        }
    }

    public static void LogEndUserActionSuccess(this ILogger logger, string message, params object[] args)
    {
        using (logger.NewScope(s =>
        {
            s.EndUserAction().OperationSuccess();
        }, true))
        {
            logger.LogInformation(message, args);
        }
    }

    /// <summary>
    /// Sets the same scope properties as the success variant; only the log level differs.
    /// </summary>
    public static void LogEndUserActionWarning(this ILogger logger, string message, params object[] args)
    {
        using (logger.NewScope(s =>
        {
            s.EndUserAction().OperationSuccess();
        }, true))
        {
            logger.LogWarning(message, args);
        }
    }

    public static void LogEndUserActionFailure(this ILogger logger, Exception exception, string message, params object[] args)
    {
        using (logger.NewScope(s =>
        {
            s.EndUserAction().OperationFailure();
        }, true))
        {
            logger.LogError(exception, message, args);
        }
    }
}
