/*
 * NewScope is the entry point. It checks its arguments, builds a LogScope, turns on trace-id
 * creation unless told not to, lets the caller add properties, and then begins the scope. It
 * returns the handle the caller must dispose. Each LogStartOperation and LogEndOperation helper
 * wraps a single log call in its own short scope, so eventType and operationOutcome apply only to
 * that one entry. Because trace-id creation is on by default, a helper called in a flow with no id
 * creates one and clears it again when its using block ends.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Infrastructure.Logging.Logger {
    [DebuggerStepThrough]
    public static class ILoggerExtensions {
        public static IDisposable NewScope(this ILogger logger, Action<ILogScope> configureScopeAction,
            bool ensureTraceId = true) {
            if (logger == null) {
                throw new ArgumentNullException(nameof(logger));
            }

            if (configureScopeAction == null) {
                throw new ArgumentNullException(nameof(configureScopeAction));
            }

            var scope = new LogScope(logger);
            if (ensureTraceId) {
                scope.EnsureTraceId();
            }

            // The configure callback runs after EnsureTraceId is flagged but before Begin. If it
            // adds its own "traceId" key while the flow has no id, the later AddTraceId hits a
            // duplicate key and throws.
            configureScopeAction(scope);
            return scope.Begin();
        }

        /// <summary>
        /// Logs an information message in a scope with eventType("StartOperation")
        /// </summary>
        public static void LogStartOperation(this ILogger logger, string message, params object[] args) {
            using(logger.NewScope(s => s.StartOperation())) {
                logger.LogInformation(message, args);
            }
        }
        /// <summary>
        /// Logs an information message in a scope with eventType("EndOperation") and
        /// addProperty("operationOutcome", "Success")
        /// </summary>
        public static void LogEndOperationSuccess(this ILogger logger, string message, params object[] args) {
            using(logger.NewScope(s => s.EndOperation().OperationSuccess())) {
                logger.LogInformation(message, args);
            }
        }

        public static void LogEndOperationWarning(this ILogger logger, string message, params object[] args) {
            // Both warning variants record the outcome as Success and differ from
            // LogEndOperationSuccess only in log level.
            using (logger.NewScope(s => s.EndOperation().OperationSuccess())) {
                logger.LogWarning(message, args);
            }
        }

        public static void LogEndOperationWarning(this ILogger logger, Exception exception, string message, params object[] args) {
            using (logger.NewScope(s => s.EndOperation().OperationSuccess())) {
                logger.LogWarning(exception, message, args);
            }
        }

        public static void LogEndOperationFailure(this ILogger logger, Exception exception, string message, params object[] args) {
            using(logger.NewScope(s => s.EndOperation().OperationFailure())) {
                logger.LogError(exception, message, args);
            }
        }

        public static void LogEndOperationFailure(this ILogger logger, string message, params object[] args) {
            using(logger.NewScope(s => s.EndOperation().OperationFailure())) {
                logger.LogError(message, args);
            }
        }

    }
}
