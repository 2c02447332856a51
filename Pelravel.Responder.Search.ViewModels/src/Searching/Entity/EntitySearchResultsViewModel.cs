/*
 * Shows the live results of an entity search passed in through navigation, as summary card view
 * models. On navigation it subscribes to the search's StateChanged event and does a first refresh;
 * later refreshes are queued through the UI context's dispatch service. Each refresh updates the
 * searching flag, and the cards and count text are rebuilt only when the results object differs
 * from the last one seen. Replaced or cleared card lists have their cards destroyed. Destroy
 * unsubscribes and releases the cards, so it relies on OnNavigatedTo having stored the search.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.DataModel.Services.Form;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Extensions;
using Pelravel.Responder.Core.DataModel.ViewModels.Search;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults;

#endregion

namespace Pelravel.Responder.Search.ViewModels.Searching.Entity;

public class EntitySearchResultsViewModel : BaseNavigationSearchContextAware, IEntitySearchResultsViewModel
{
    #region PrivateFields

    private readonly IEntitySearchCardFactoryInternal _entitySearchCardFactory;
    private readonly ILogger<EntitySearchResultsViewModel> _logger;
    private readonly IUiContext _uiContext;

    private IEntitySearch _entitySearch;

    private bool _isSearching;
    private List<SearchResultSummaryCardViewModel> _results;
    private IEntitySearchResults _rawResults;
    private string _resultCount;

    #endregion

    #region PublicFields

    #endregion

    #region Properties

    public bool IsSearching
    {
        get => _isSearching;
        private set => SetProperty(ref _isSearching, value);
    }

    /// <summary>
    /// The old list's cards are destroyed only when SetProperty reports a change, so assigning the
    /// same list again leaves live cards intact.
    /// </summary>
    public List<SearchResultSummaryCardViewModel> Results
    {
        get => _results;
        private set
        {
            var current = _results;
            if (SetProperty(ref _results, value))
            {
                current?.ForEach(x => x.Destroy());
            }
        }
    }

    public string ResultCount
    {
        get => _resultCount;
        private set => SetProperty(ref _resultCount, value);
    }

    #endregion

    public EntitySearchResultsViewModel(ILogger<EntitySearchResultsViewModel> logger, IUiContext uiContext, IEntitySearchCardFactoryInternal entitySearchCardFactory) : base(uiContext)
    {
        _logger = logger;
        _uiContext = uiContext;
        _entitySearchCardFactory = entitySearchCardFactory;
    }

    #region LifeCycle

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The parameters must contain "EntitySearch"; the subscription and first refresh below
        // both dereference it.
        _entitySearch = p.Get<IEntitySearch>("EntitySearch");
        _entitySearch.StateChanged += EntitySearchOnStateChanged;

        UpdateSearchResults();
    }

    /// <summary>
    /// The handler does not refresh directly; it queues the refresh on the dispatcher so bound
    /// properties are updated through the UI context.
    /// </summary>
    private void EntitySearchOnStateChanged(object sender, System.EventArgs e) => _uiContext.DispatchService.InvokeAsync(UpdateSearchResults);

    #endregion

    private void UpdateSearchResults() => UpdateSearchResults(_entitySearch.State, _entitySearch.Results);

    private void UpdateSearchResults(EntitySearchState state, IEntitySearchResults results)
    {
        // Updated on every refresh, even when the results object is unchanged.
        IsSearching = state == EntitySearchState.Searching;

        // Uses Equals, so a search that reports the same results object again keeps its existing
        // cards and count text.
        if (!Equals(_rawResults, results))
        {
            _rawResults = results;
            Results = CreateResults(results);
            // When no count text is produced, the searching text is shown instead.
            ResultCount = results.GenerateResultCountText() ?? Resources.Search_Searching;
        }
    }

    /// <summary>
    /// A null results object yields a null list, and cards the factory returns as null are dropped.
    /// Each card is given the current Context.
    /// </summary>
    private List<SearchResultSummaryCardViewModel> CreateResults(IEntitySearchResults results) => results?.Results.Select(x => _entitySearchCardFactory.CreateSearchResultSummaryCardViewModel(x, Context)).Where(x => x != null).ToList();

    #region IDestroyable

    public override void Destroy()
    {
        _entitySearch.StateChanged -= EntitySearchOnStateChanged;
        // Setting null destroys the cards of the current list through the Results setter.
        Results = null;
    }

    #endregion
}
