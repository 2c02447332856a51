/*
 * Creates the view model for one search response, given the context of the search it came from.
 */
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses;

public interface ISearchResponseViewModelFactory
{
    BaseSearchResponseViewModel CreateViewModel(SearchContext context, ISearchResponse searchResponse);
}
