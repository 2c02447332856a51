/*
 * Fluent helpers on ILogScope: one tags a scope as an operation with its name, the other copies
 * startup diagnostics onto it through IStartupLogWriter; both return the same scope for chaining.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Global.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope Operation(this ILogScope scope, ApplicationOperation operation)
    {
        return scope
            .OperationCategory(Infrastructure.Logging.Scope.OperationCategory.Application)
            .AddProperty("operation", operation);
    }

    public static ILogScope StartupProperties(this ILogScope scope, IStartupLogWriter startupLogWriter)
    {
        startupLogWriter.StartupProperties(scope);
        return scope;
    }
}
