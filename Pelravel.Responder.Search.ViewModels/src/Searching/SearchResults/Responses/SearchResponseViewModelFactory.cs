/*
 * Chooses the view model type for a search response and builds it through the UI context's
 * parameterized factory, passing the search context and the response.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Search.Services.Factories;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults.Responses
{
    public class SearchResponseViewModelFactory : ISearchResponseViewModelFactory
    {
        private readonly IUiContext _uiContext;
        private readonly ILogger<SearchResponseViewModelFactory> _logger;

        public SearchResponseViewModelFactory(ILogger<SearchResponseViewModelFactory> logger, IUiContext uiContext)
        {
            _logger = logger;
            _uiContext = uiContext;
        }

        public BaseSearchResponseViewModel CreateViewModel(SearchContext context, ISearchResponse searchResponse)
        {
            // Only the Rms database category gets the Rms view model; every other category falls
            // through to CqSearchResponseViewModel.
            if (searchResponse.DatabaseCategory == SearchDatabaseCategory.Rms)
            {
                return _uiContext.ParameterizedViewModelFactory.CreateViewModel<RmsSearchResponseViewModel, SearchContext, ISearchResponse>(context, searchResponse);
            }

            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<CqSearchResponseViewModel, SearchContext, ISearchResponse>(context, searchResponse);
        }
    }
}
