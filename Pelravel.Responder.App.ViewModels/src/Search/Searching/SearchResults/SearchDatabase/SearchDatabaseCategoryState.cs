/*
 * Progress of searching one database category; NotStarted is the default.
 */
namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase;

public enum SearchDatabaseCategoryState
{
    NotStarted,
    NotSearched,
    Searching,
    Complete,
    Error,
}
