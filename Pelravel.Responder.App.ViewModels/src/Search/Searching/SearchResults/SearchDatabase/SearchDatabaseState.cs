/*
 * Overall outcome of a database search: no results, results or an error.
 */
namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase;

public enum SearchDatabaseState
{
    NoResults,
    Results,
    Error,
}
