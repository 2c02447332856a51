/*
 * Builds a summary card for one entity search result. The raw result is converted into a search
 * result model, which the view model factory then pairs with the search information. Any exception
 * from either step is logged and turned into a null return, so callers must accept a missing card
 * rather than a failure.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Factories;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

public class EntitySearchCardFactory : IEntitySearchCardFactoryInternal
{
    private readonly ILogger<EntitySearchCardFactory> _logger;
    private readonly IEntitySearchResultFactory _entitySearchFactory;
    private readonly IUiContext _uiContext;
    
    public EntitySearchCardFactory(
        ILogger<EntitySearchCardFactory> logger,
        IEntitySearchResultFactory entitySearchFactory,
        IUiContext uiContext
        )
    {
        _logger = logger;
        _entitySearchFactory = entitySearchFactory;
        _uiContext = uiContext;
    }
    
    public SearchResultSummaryCardViewModel? CreateSearchResultSummaryCardViewModel(IEntitySearchResult result, SearchInfo searchInfo)
    {
        // The try block covers both the conversion and the view model creation, so a failure in
        // either step gives null.
        try
        {
            var searchResult = _entitySearchFactory.CreateSearchResult(result);
            return _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultSummaryCardViewModel, SearchInfo, ISearchResult>(searchInfo, searchResult);
        }
        catch (Exception e)
        {
            // The exception is logged with a fixed message and nothing about the result itself.
            _logger.LogError(e, "Error creating a search result summary card");
            return null;
        }
    }
}
