/*
 * Holds the navigation keys for search screens. Its Search key has the same string as the dispatch
 * Search key.
 */
namespace Pelravel.Responder.App.ViewModels.Search.Navigation;

public static class SearchParameterNames
{
    public const string IsRms = "IsRms";
    public const string Search = "Search";
    public const string SearchResult = "SearchResult";
    public const string SearchResultModel = "SearchResultModel";
    public const string SearchResponse = "SearchResponse";
    public const string SearchInfo = "SearchInfo";
}
