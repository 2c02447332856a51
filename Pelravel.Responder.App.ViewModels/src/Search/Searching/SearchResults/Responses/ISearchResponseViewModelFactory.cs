/*
 * Turns a search response, together with the search info behind it, into the matching response
 * view model.
 */
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.Responses;

public interface ISearchResponseViewModelFactory
{
    BaseSearchResponseViewModel CreateViewModel(
        SearchInfo info,
        ISearchResponse searchResponse
    );
}
