/*
 * Turns an entity search result into a summary card view model. The result is first converted by
 * the search-result factory, then passed with the search context to the UI context's parameterized
 * view model factory. An exception from either step is logged and yields null rather than
 * propagating.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Search.Services.Factories;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults;

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

/// <summary>
/// Creates search result card view models for an entity
/// </summary>
public class EntitySearchCardFactory : IEntitySearchCardFactoryInternal
{
	private readonly ILogger<EntitySearchCardFactory> _logger;
	private readonly IEntitySearchResultFactory _entitySearchFactory;
	private readonly IUiContext _uiContext;

	public EntitySearchCardFactory(ILogger<EntitySearchCardFactory> logger, IEntitySearchResultFactory entitySearchFactory, IUiContext uiContext)
	{
		_logger = logger;
		_entitySearchFactory = entitySearchFactory;
		_uiContext = uiContext;
	}

	public SearchResultSummaryCardViewModel? CreateSearchResultSummaryCardViewModel(IEntitySearchResult result, SearchContext context)
	{
		try
		{
			// Converts the raw entity result into the ISearchResult that the card view model takes
			// as its second parameter.
			var searchResult = _entitySearchFactory.CreateSearchResult(result);
			// create a view model for the result
			var model = _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchResultSummaryCardViewModel, SearchContext, ISearchResult>(context, searchResult);
			return model;
		}
		catch (Exception e)
		{
			_logger!.LogError(e, FormattableString.Invariant($"Error creating a search result summary card"));
			// Callers must handle null, which marks a card that could not be built.
			return null;
		}
	}
}
