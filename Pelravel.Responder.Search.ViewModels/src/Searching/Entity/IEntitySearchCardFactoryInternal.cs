/*
 * Builds the summary card view model for one entity search result within a given search context.
 */
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

public interface IEntitySearchCardFactoryInternal
{
    SearchResults.SearchResultSummaryCardViewModel CreateSearchResultSummaryCardViewModel(IEntitySearchResult result, SearchContext searchContext);
}
