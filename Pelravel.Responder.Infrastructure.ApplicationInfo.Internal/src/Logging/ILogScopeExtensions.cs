/*
 * Marks a log scope as an application-category operation and records the given update operation
 * under the operation property.
 */
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.Infrastructure.ApplicationInfo.Internal.Logging
{
    public static class ILogScopeExtensions
    {
        public static ILogScope Operation(this ILogScope scope, UpdateOperation operation) =>
            scope.OperationCategory(OperationCategory.Application).AddProperty("operation", operation);
    }
}
