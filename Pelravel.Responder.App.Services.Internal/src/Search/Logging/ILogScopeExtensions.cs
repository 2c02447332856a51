/*
 * Adds search identifiers to a log scope under fixed property names, so entries about a response
 * and about a stored result reference share the queryId and responseId keys. Each method returns
 * the scope for chaining.
 */
using Pelravel.Responder.App.Services.Internal.Search.Models;
using Pelravel.Responder.Core.GatewayClients.Generated.Search;
using SearchResponse = Pelravel.Responder.Core.GatewayClients.Generated.Search.SearchResponse;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Internal.Search.Logging
{
    /// <summary>
    /// Extension methods for <see cref="ILogScope"/> specific to searching.
    /// </summary>
    public static class ILogScopeExtensions
    {
        /// <summary>
        /// Adds a <see cref="SearchResponse"/> to the log scope.
        /// </summary>
        public static ILogScope AddSearchResponse(this ILogScope scope, SearchResponse? searchResponse)
        {
            // Tags the operation, then adds the header's request id as queryId, the response id,
            // and the data source as database; any missing part passes a null value.
            return scope
                .Operation(SearchOperation.AddSearchResponse)
                .AddProperty("queryId", searchResponse?.Header?.RequestId)
                .AddProperty("responseId", searchResponse?.Id)
                .AddDatabaseName(searchResponse);
        }

        /// <summary>
        /// Add a <see cref="SearchResultReference"/> to a log scope.
        /// </summary>
        public static ILogScope SearchResultReference(this ILogScope scope, SearchResultReference? reference)
        {
            // InputId maps to queryId and ResultId to responseId, matching AddSearchResponse; no
            // operation is set here.
            return scope
                .AddProperty("queryId", reference?.InputId)
                .AddProperty("responseId", reference?.ResultId);
        }

        /// <summary>
        /// Add database name to the log scope if it exists.
        /// </summary>
        public static ILogScope AddDatabaseName(this ILogScope scope, SearchResponse? searchResponse)
        {
            return scope.AddProperty("database", searchResponse?.Data?.Source);
        }

        /// <summary>
        /// Add operation information to the scope.
        /// </summary>
        public static ILogScope Operation(this ILogScope scope, SearchOperation operation)
        {
            // Always sets the Application category alongside the operation.
            return scope.OperationCategory(OperationCategory.Application).AddProperty("operation", operation);
        }
    }
}
