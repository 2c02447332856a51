/*
 * Fluent helpers that attach search identifiers to a log scope, each returning the scope so calls
 * can be chained. Null-conditional access means a null response, header or data logs a null
 * property instead of throwing.
 */
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Search.Services.Internal.Models;

namespace Pelravel.Responder.Search.Services.Internal.Logging
{
    public static class ILogScopeExtensions
    {
        /// <summary>
        /// Tags the scope with the AddSearchResponse operation, the header's request id as queryId,
        /// the response id as responseId, and the data source as database.
        /// </summary>
        public static ILogScope AddSearchResponse(this ILogScope scope, SearchResponse searchResponse)
        {
            return scope
                .Operation(SearchOperation.AddSearchResponse)
                .AddProperty("queryId", searchResponse?.Header?.RequestId)
                .AddProperty("responseId", searchResponse?.Id)
                .AddDatabaseName(searchResponse);
        }

        /// <summary>
        /// Uses the same queryId and responseId keys as AddSearchResponse, so entries from a
        /// reference and from a response can be correlated.
        /// </summary>
        public static ILogScope SearchResultReference(this ILogScope scope, SearchResultReference reference)
        {
            return scope.AddProperty("queryId", reference?.InputId).AddProperty("responseId", reference?.ResultId);
        }

        public static ILogScope AddDatabaseName(this ILogScope scope, SearchResponse searchResponse)
        {
            return scope.AddProperty("database", searchResponse?.Data?.Source);
        }

        /// <summary>
        /// Marks the operation category first, then records which operation it is.
        /// </summary>
        public static ILogScope Operation(this ILogScope scope, SearchOperation operation)
        {
            return scope
                .OperationCategory()
                .AddProperty("operation", operation);
        }
    }
}
