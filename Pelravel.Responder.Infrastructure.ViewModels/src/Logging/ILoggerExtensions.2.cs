/*
 * Extension helpers that wrap log calls in scopes built through NewScope and tag the entries with
 * user-action markers. The markers are a start marker, an end marker combined with a success or
 * failure outcome, or a named user action. Each Log* helper opens a scope, writes one entry at
 * Information, Warning or Error level, and disposes the scope at once, so only that entry carries
 * the tags. BeginUserActionScope instead hands the open scope back to its caller.
 */
using System;
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Infrastructure.ViewModels.Logging
{
    [DebuggerStepThrough]
    public static class ILoggerExtensions
    {
        public static ILogScope RegionName(this ILogScope scope, string regionName)
        {
            // Returns whatever AddProperty returns, so this call can be chained with other scope
            // builders.
            return scope.AddProperty("regionName", regionName);
        }

        public static IDisposable BeginUserActionScope(this ILogger logger, UserAction action)
        {
            // Dispose must be called or LogScope will remain open and include subsequent events that should not be included in scope
            return logger.NewScope(s => s.UserAction(action));
        }

        public static void LogStartUserAction(this ILogger logger, string message, params object[] args)
        {
            // The using block closes the scope as soon as the entry is written, so later events
            // are not tagged as a start.
            using (logger.NewScope(s => s.StartUserAction()))
            {
                logger.LogInformation(message, args);
            }
        }

        public static void LogEndUserActionSuccess(this ILogger logger, string message, params object[] args)
        {
            using (logger.NewScope(s => s.EndUserAction().OperationSuccess()))
            {
                logger.LogInformation(message, args);
            }
        }

        public static void LogEndUserActionWarning(this ILogger logger, string message, params object[] args)
        {
            using (logger.NewScope(s => s.EndUserAction().OperationSuccess()))
            {
                logger.LogWarning(message, args);
            }
        }

        public static void LogEndUserActionFailure(this ILogger logger, Exception exception, string message,
            params object[] args)
        {
            using (logger.NewScope(s => s.EndUserAction().OperationFailure()))
            {
                logger.LogError(exception, message, args);
            }
        }
    }
}
