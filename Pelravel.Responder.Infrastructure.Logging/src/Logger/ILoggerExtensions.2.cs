/*
 * Each method wraps one log call in a short-lived scope that tags the entry as the start or end of
 * an operation and, for ends, adds an outcome. The scope comes from NewScope, the single entry is
 * written inside it, and the scope is disposed on return. The tags, and any trace id the scope
 * creates, therefore apply only to that one entry.
 */
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Infrastructure.Logging.Logger;

public static partial class ILoggerExtensions
{
    public static void LogStartOperation(this ILogger logger, string message, params object[] args)
    {
        // NewScope defaults ensureTraceId to true, so with no trace id in the current flow one is
        // created for this entry and cleared again when the scope is disposed at the end of the
        // method.
        using var _ = logger.NewScope(s => s.StartOperation());

        logger.LogInformation(message, args);
    }

    public static void LogEndOperationSuccess(this ILogger logger, string message, params object[] args)
    {
        using var _ = logger.NewScope(s => s.EndOperation().OperationSuccess());

        logger.LogInformation(message, args);
    }
    
    public static void LogEndOperationWarning(this ILogger logger, string message, params object[] args)
    {
        using var _ = logger.NewScope(s => s.EndOperation().OperationSuccess());

        logger.LogWarning(message, args);
    }

    public static void LogEndOperationWarning(this ILogger logger, Exception exception, string message,  params object[] args)
    {
        using var _ = logger.NewScope(s => s.EndOperation().OperationSuccess());

        logger.LogWarning(exception, message, args);
    }

    public static void LogEndOperationFailure(this ILogger logger, Exception exception, string message, params object[] args)
    {
        // Passing the exception to LogError lets the logging provider record it alongside the
        // formatted message.
        using var _ = logger.NewScope(s => s.EndOperation().OperationFailure());

        logger.LogError(exception, message, args);
    }

    public static void LogEndOperationFailure(this ILogger logger, string message, params object[] args)
    {
        using var _ = logger.NewScope(s => s.EndOperation().OperationFailure());

        logger.LogError(message, args);
    }
}
