/*
 * Builds a LogScope for a logger, lets the caller fill its properties, then begins it and returns
 * the handle that ends it.
 */
using System.Diagnostics;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Infrastructure.Logging.Logger;

[DebuggerStepThrough]
public static partial class ILoggerExtensions
{
    public static IDisposable NewScope(this ILogger logger, Action<ILogScope> configureScopeAction, bool ensureTraceId = true)
    {
        if (logger == null)
        {
            throw new ArgumentNullException(nameof(logger));
        }

        if (configureScopeAction == null)
        {
            throw new ArgumentNullException(nameof(configureScopeAction));
        }
        
        var scope = new LogScope(logger);

        // Only sets a flag here; the trace id is looked up or created later, inside Begin.
        if (ensureTraceId)
        {
            scope.EnsureTraceId();
        }
        
        configureScopeAction(scope);

        return scope.Begin();
    }
}
