/*
 * Shows one search while it runs. OnNavigatedTo takes the ISearch from the navigation parameters,
 * and UpdateSearch swaps it in. The previous search's event handlers, database list, menu item and
 * alert summary are released first. Setup then subscribes to the new search's state and response
 * events, builds its database collection and submits it if it was never submitted. State events
 * are passed through the UI dispatcher before InProgress, alerts and the finish time are
 * refreshed. After Destroy no new search is set up.
 */
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Messages;
using Pelravel.Responder.App.ViewModels.Search.Searching.Base;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Logging.Scope;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.App.ViewModels.Search.Navigation;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;

public class SearchViewModel : BaseNavigationSearchContextAware
{
    /// <summary>
    /// UpdateState is run through this dispatcher when the search raises StateUpdated.
    /// </summary>
    private readonly IUiDispatchService _uiDispatchService;
    private readonly IMessenger _messenger;

    private bool _inProgress;
    private DateTime _dateTimeFinished;
    private SearchType _typeOfSearch;

    private ISearch _search;
    private ISearchInputForm _searchInputForm;
    private SearchDatabaseCollectionViewModel _databases;
    private SearchAlertSummaryViewModel _alertSummary;
    /// <summary>
    /// Set by Destroy so that a later UpdateSearch cannot attach handlers or build view models on a
    /// torn-down instance.
    /// </summary>
    private bool _isDestroyed;

    private ActionCommandBase _goToEditSearchCommand;
    private ActionCommandBase _addSearchInputToRecordCommand;

    /// <summary>
    /// Built from the current input form on first read; CleanupSearch destroys and clears it so the
    /// next read builds one for the new search's form.
    /// </summary>
    private CopyToFormMenuItem _copyToFormMenuItem;

    public SearchViewModel(
        ILogger<SearchViewModel> logger,
        IUiContext uiContext)
        : base(logger, uiContext)
    {
        _uiDispatchService = uiContext.DispatchService;
        _messenger = uiContext.Messenger;
    }

    public SearchDatabaseCollectionViewModel Databases
    {
        get => _databases;
        private set => SetProperty(ref _databases, value);
    }

    public SearchAlertSummaryViewModel AlertSummary
    {
        get => _alertSummary;
        private set => SetProperty(ref _alertSummary, value);
    }

    public bool InProgress
    {
        get => _inProgress;
        private set => SetProperty(ref _inProgress, value);
    }

    /// <summary>
    /// Date the search was last updated with new results. May reset each time the user navigates back to this search.
    /// </summary>
    public DateTime DateTimeFinished
    {
        get => _dateTimeFinished;
        private set => SetProperty(ref _dateTimeFinished, value);
    }

    public SearchType TypeOfSearch
    {
        get => _typeOfSearch;
        private set => SetProperty(ref _typeOfSearch, value);
    }

    public bool HasSearchInputForm => _searchInputForm != null;

    /// <summary>
    /// Needs both an input form and permission from the search context; GoToEditSearchCommand
    /// evaluates it as its can-execute condition.
    /// </summary>
    public bool CanEdit => HasSearchInputForm && Info.CanEditSearchInput;

    public ICommand GoToEditSearchCommand =>
        _goToEditSearchCommand ??= CreateCommand(UserAction.GoBackToEditSearchInput, GoToEditSearch, () => CanEdit)
            .WithAdditionalScopes(s => s.Search(_search));

    public ICommand AddSearchInputToRecordCommand =>
        _addSearchInputToRecordCommand ??= CreateCommand(UserAction.AcceptSearch, AddSearchInputToRecord, () => HasSearchInputForm)
            .WithAdditionalScopes(s => s.Search(_search));

    public CopyToFormMenuItem CopyToFormMenuItem =>
        _copyToFormMenuItem ??= _uiContext.ParameterizedViewModelFactory
            .CreateViewModel<CopyToFormMenuItem, string, IEntitySource>(Resources.Search_AddSearchInputToReport, _searchInputForm);

    private void AddSearchInputToRecord()
    {
        Info.UseSearchResult(_searchInputForm);
    }

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // The search travels under the key SearchParameterNames.Search.
        var search = p.Get<ISearch>(SearchParameterNames.Search);
        UpdateSearch(search);
    }

    public void UpdateSearch(ISearch search)
    {
        // Navigating back with the same search keeps the existing subscriptions and view models
        // instead of rebuilding them.
        if (Equals(_search, search))
        {
            return;
        }

        // Cleanup prior search
        CleanupSearch();

        // Setup current search
        SetUpSearch(search);
    }

    private void SetUpSearch(ISearch search)
    {
        // A search that arrives after Destroy is ignored; cleanup has already run, so nothing
        // would release new handlers.
        if (_isDestroyed)
        {
            return;
        }

        _search = search;
        // Responses already present are marked read as soon as the search is shown, and
        // SearchOnResponsesUpdated marks later ones.
        _search.MarkNewResponsesAsRead();

        _searchInputForm = search.SearchInputForm;

        _search.StateUpdated += SearchOnStateUpdated;
        _search.ResponseReceived += SearchOnResponsesUpdated;

        // Update VMs
        AlertSummary = new SearchAlertSummaryViewModel(null);
        // A new collection for each search; CleanupSearch destroys it before the next search is
        // set up.
        Databases = _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchDatabaseCollectionViewModel, SearchInfo, ISearch>(Info, search);

        Subtitle = _search.TimelineTitle;
        TypeOfSearch = _search.SearchType;
        // ActiveExpires is shown in local time and refreshed by UpdateState on each state change.
        DateTimeFinished = _search.ActiveExpires.LocalDateTime;

        // The menu item was cleared during cleanup, so raising the change makes bindings read it
        // again and rebuild it for the new input form.
        RaisePropertyChanged(nameof(CopyToFormMenuItem));

        // Runs once right away so the view matches the current state before any event arrives; it
        // must follow the AlertSummary assignment because it updates that summary.
        UpdateState();

        // Fire and forget
        if (search.SearchState is SearchState.UnSubmitted)
        {
            // Only a search that was never submitted is sent; returning to one that is running or
            // finished just shows its state.
            FireAndForgetSubmitSearch(search);
        }
    }

    private void FireAndForgetSubmitSearch(ISearch search)
    {
        // The task is not awaited, so setup returns at once and progress is reported through
        // StateUpdated.
        SubmitSearchAsync(search);
    }

    private async Task SubmitSearchAsync(ISearch search)
    {
        try
        {
            await search.SubmitAsync();
        }
        catch (Exception)
        {
            // Errors are caught in the search and set to the state info so they can be displayed with other search errors
        }
    }

    private void CleanupSearch()
    {
        // On first setup there is no previous search, so only the view models are reset.
        if (_search != null)
        {
            _search.StateUpdated -= SearchOnStateUpdated;
            _search.ResponseReceived -= SearchOnResponsesUpdated;
        }

        // Reset current VMs
        if (_copyToFormMenuItem != null)
        {
            _copyToFormMenuItem.Destroy();
            _copyToFormMenuItem = null;
        }

        if (Databases != null)
        {
            Databases.Destroy();
            Databases = null;
        }

        // Cleared so the next setup starts with a fresh summary instead of the previous search's
        // alerts.
        AlertSummary = null;
    }

    private async void SearchOnStateUpdated(object sender, EventArgs e)
    {
        // Awaits the dispatcher call so UpdateState runs on the UI thread instead of the thread
        // that raised the event.
        await UpdateStateAsync();
    }

    private Task UpdateStateAsync()
    {
        return _uiDispatchService.InvokeAsync(UpdateState);
    }

    private void UpdateState()
    {
        // Every other state, Error and Complete included, clears the progress flag.
        InProgress = _search.SearchState == SearchState.InProgress;
        AlertSummary?.Update(_search.AlertSummary);
        DateTimeFinished = _search.ActiveExpires.LocalDateTime;
    }

    private void SearchOnResponsesUpdated(object sender, EventArgs e)
    {
        // Responses received while this view shows the search are marked read as they arrive.
        _search?.MarkNewResponsesAsRead();
    }

    private void GoToEditSearch()
    {
        // Goes back first, then publishes the input form and this region's name in a
        // PopulateSearchMessage.
        GoBack();
        _messenger.Publish(new PopulateSearchMessage(_searchInputForm, Info.RegionName));
    }

    public override void Destroy()
    {
        base.Destroy();

        // The flag is set before cleanup so any later UpdateSearch stops in SetUpSearch.
        _isDestroyed = true;
        CleanupSearch();
    }
}
