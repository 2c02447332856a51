/*
 * Marks a log scope as a lifecycle operation and records which application operation it covers
 * under the "operation" property.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope Operation(this ILogScope scope, ApplicationOperation operation)
    {
        return scope
            .OperationCategory(OperationCategory.Lifecycle)
            .AddProperty("operation", operation);
    }
}
