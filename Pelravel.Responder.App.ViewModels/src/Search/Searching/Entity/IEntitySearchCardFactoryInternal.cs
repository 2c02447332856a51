/*
 * Builds the summary card view model for one entity search result, given the search info it came
 * from.
 */
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public interface IEntitySearchCardFactoryInternal
{
    #region Cards

    SearchResultSummaryCardViewModel CreateSearchResultSummaryCardViewModel(
        IEntitySearchResult result,
        SearchInfo searchInfo);

    #endregion
}
