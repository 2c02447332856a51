/*
 * Holds the region name and the keys under which NavigationExtensions stores search navigation
 * parameters.
 */
namespace Pelravel.Responder.Search.ViewModels.Navigation;

public static class SearchRegionNames
{
    public const string SearchRegion = "SearchRegion";
}

public static class SearchParameterNames
{
    public const string Search = "Search";
    public const string SearchResult = "SearchResult";
    public const string SearchResultModel = "SearchResultModel";
    public const string SearchResponse = "SearchResponse";
    public const string SearchContext = "SearchContext";
}
