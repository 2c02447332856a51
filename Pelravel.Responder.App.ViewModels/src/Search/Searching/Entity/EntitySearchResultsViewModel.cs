/*
 * Shows the results of an entity search that runs elsewhere and reports progress through its
 * StateChanged event. On navigation it takes the search object, subscribes, and renders the
 * current state at once. Each later state change is sent through the dispatch service and
 * re-rendered. Result cards are rebuilt only when the search hands over a different results
 * object, and the cards being replaced are destroyed.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.Entity;

/// <summary>
///     View model coordinating display of a paginated entity search.
/// </summary>
public class EntitySearchResultsViewModel : BaseNavigationSearchContextAware, IEntitySearchResultsViewModel
{
    private readonly IEntitySearchCardFactoryInternal _entitySearchCardFactory;
    
    private IEntitySearch _entitySearch;
    private List<SearchResultSummaryCardViewModel > _results;
    private IEntitySearchResults _rawResults;
    private string _resultCount;
    private bool _isSearching;

    public EntitySearchResultsViewModel(ILogger<EntitySearchResultsViewModel> logger, IUiContext uiContext, IEntitySearchCardFactoryInternal entitySearchCardFactory)
        :base(logger, uiContext)
    {
        _entitySearchCardFactory = entitySearchCardFactory;
    }

    /// <summary>
    ///     Whether or not the search is currently executing.
    /// </summary>
    public bool IsSearching
    {
        get => _isSearching;
        private set => SetProperty(ref _isSearching, value, nameof(IsSearching));
    }
    
    /// <summary>
    ///     Currently displayed results.
    /// </summary>
    public List<SearchResultSummaryCardViewModel> Results
    {
        get => _results;
        private set
        {
            // The old list is kept so its cards can be destroyed, but only when the new value
            // actually replaced it.
            var current = _results;
            if (SetProperty(ref _results, value, nameof(Results)))
            {
                current?.ForEach(x => { x.Destroy(); });
            }
        }
    }
    
    /// <summary>
    ///     String representation of number of results.
    /// </summary>
    public string ResultCount
    {
        get => _resultCount;
        private set => SetProperty(ref _resultCount, value, nameof(ResultCount));
    }
    
    /// <summary>
    ///     Sets up initial state when navigated to.
    /// </summary>
    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        _entitySearch = p.Get<IEntitySearch>(NavigationParameter.EntitySearch);
        // Subscribing before the first update means no later change is missed. Destroy removes
        // this handler.
        _entitySearch.StateChanged += EntitySearchOnStateChanged;

        UpdateSearchResults();
    }

    private void EntitySearchOnStateChanged(object sender, EventArgs e)
    {
        // The update goes through the dispatch service, so bound properties are changed there
        // rather than on whichever thread raised the event.
        _uiContext.DispatchService.InvokeAsync(UpdateSearchResults);
    }

    private void UpdateSearchResults()
    {
        UpdateSearchResults(_entitySearch.State, _entitySearch.Results);
    }

    private void UpdateSearchResults(EntitySearchState state, IEntitySearchResults results)
    {
        // Refreshed on every state change, even when the results object is unchanged.
        IsSearching = state == EntitySearchState.Searching;

        // Cards are rebuilt only when the results object differs from the last one seen. The same
        // object reported again refreshes only IsSearching.
        if (!Equals(_rawResults, results))
        {
            _rawResults = results;
            Results = CreateResults(results);
            // When no count text is produced, the searching label stands in for the count.
            ResultCount = results.GenerateResultCountText() ?? Resources.Search_Searching;
        }
    }

    private List<SearchResultSummaryCardViewModel> CreateResults(IEntitySearchResults results)
    {
        if (results == null)
        {
            return null;
        }

        // Cards are built with this view's Info. Any the factory returns as null are dropped, so
        // Results can hold fewer items than the raw results.
        return results.Results
            .Select(x => _entitySearchCardFactory.CreateSearchResultSummaryCardViewModel(x, Info)).Where(x => x != null)
            .ToList();
    }

    /// <inheritdoc />
    public override void Destroy()
    {
        _entitySearch.StateChanged -= EntitySearchOnStateChanged;
        // Setting null runs the Results setter, which destroys the current cards.
        Results = null;
    }
}
