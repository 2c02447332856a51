/*
 * Adds a search's or a search result's id to a log scope, and each method returns the scope so
 * calls can chain. The search id goes under queryId and the result id under responseId, the keys
 * that the search services log responses under. A null argument still passes the name, with a
 * null value.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.Infrastructure.Logging.Scope;

namespace Pelravel.Responder.App.Services.Search.Logging;

public static class ILogScopeExtensions
{
    public static ILogScope Search(this ILogScope scope, ISearch? search)
    {
        return scope.AddProperty("queryId", search?.Id);
    }

    public static ILogScope SearchResult(this ILogScope scope, IBaseSearchResult? result)
    {
        return scope.AddProperty("responseId", result?.Id);
    }
}
