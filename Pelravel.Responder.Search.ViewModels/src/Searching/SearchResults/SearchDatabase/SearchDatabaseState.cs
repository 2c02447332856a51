/*
 * States for one database category's search progress, and the overall database search outcome.
 */
namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.SearchDatabase;

public enum SearchDatabaseCategoryState
{
    NotStarted,
    NotSearched,
    Searching,
    Complete,
    Error
}

public enum SearchDatabaseState
{
    NoResults,
    Results,
    Error
}
