/*
 * Shows the progress and outcome of one search, and the same instance is reused for later
 * searches. Each navigation with a different "Search" parameter first tears down the previous
 * search's event handlers and child view models, then sets up the new search. Setup marks existing
 * responses as read, subscribes to state and response events, creates a fresh alert summary and
 * database collection, and copies the title, type and expiry. If the search is still pending,
 * setup also submits it in the background. State events are sent to the UI dispatcher, where
 * UpdateState refreshes InProgress, the alerts and the finish time. The commands either add the
 * input form to the record through the context, or go back and ask the input view to reopen that
 * form for editing.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Infrastructure.Logging.Logger;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Messages;
using Pelravel.Responder.Search.ViewModels.Properties;
using Pelravel.Responder.Search.ViewModels.Searching.Base;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.Result;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults.SearchDatabase;
using System;
using System.Threading.Tasks;
using Pelravel.Responder.Infrastructure.ViewModels.Messaging;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchResults
{
    public class SearchViewModel : BaseNavigationSearchContextAware
    {
        private readonly ILogger<SearchViewModel> _logger;
        private readonly IUiDispatchService _uiDispatchService;
        private readonly IUiContext _uiContext;
        private readonly IMessenger _messenger;

        public SearchViewModel(
            ILogger<SearchViewModel> logger,
            IUiContext uiContext)
            : base(uiContext)
        {
            _logger = logger;
            _uiDispatchService = uiContext.DispatchService;
            _uiContext = uiContext;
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

        /// <summary>
        /// Both commands below use this as their can-execute check, so neither can run for a search
        /// that has no input form.
        /// </summary>
        public bool HasSearchInputForm => _searchInputForm != null;

        #region Commands

        public ActionCommand GoToEditSearchCommand =>
            _goToEditSearchCommand ?? (_goToEditSearchCommand =
                new ActionCommand(
                            GoToEditSearch,
                            () => HasSearchInputForm));

        public ActionCommand AddSearchInputToRecordCommand =>
            _addSearchInputToRecordCommand ?? (_addSearchInputToRecordCommand =
                new ActionCommand(
                    AddSearchInputToRecord,
                    () => HasSearchInputForm));

        private CopyToFormMenuItem _copyToFormMenuItem;
        /// <summary>
        /// Created lazily for whichever input form is current. CleanupSearch destroys it and sets
        /// it to null, and SetUpSearch raises its change notification, so the next read builds one
        /// for the new search's form.
        /// </summary>
        public CopyToFormMenuItem CopyToFormMenuItem => _copyToFormMenuItem ??
                                                        (_copyToFormMenuItem =
                                                            _uiContext.ParameterizedViewModelFactory.CreateViewModel<CopyToFormMenuItem, string,
                                                            IEntitySource>(
                                                                Resources.Search_AddSearchInputToReport,
                                                                _searchInputForm));
        #endregion

        private void AddSearchInputToRecord()
        {
            // Hands the search's input form to the search context to be added to the record.
            Context.UseSearchResult(_searchInputForm);
        }
        #region Navigation

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);

            // This View Model is re used for each Search by the MainSearchViewModel
            // When a search has completed the RegionManager will navigate back to the MainSearchViewModel
            // And the Search would be removed from the list of sub view models. 
            // If the user then moves to results and edits the Search,
            // Upon returning to the Search, the Search View Model would be returned to and the
            // OnNavigatedTo() would be called again. At this point the Search will need to be updated to inform the UI
            // Of the new status. 
            var search = p.Get<ISearch>("Search");
            // For the same search, nothing is rebuilt and the existing subscriptions and child
            // view models remain; only a different search triggers cleanup and setup.
            if (!Equals(_search, search))
            {
                CleanupSearch();
                SetUpSearch(search);
            }
        }

        private void SetUpSearch(ISearch search)
        {
            // Once destroyed, a late navigation must not attach handlers or create child view
            // models that nothing would later clean up.
            if (_isDestroyed)
                return;
            _search = search;
            // Responses that already exist are marked read when the search is shown; responses
            // that arrive later are marked by SearchOnResponsesUpdated.
            _search.MarkNewResponsesAsRead();

            _searchInputForm = search.SearchInputForm;

            // We manage our own events, as the search can be moved to different regions
            _search.StateUpdated += SearchOnStateUpdated;
            _search.ResponseReceived += SearchOnResponsesUpdated;

            // Starts empty; the UpdateState call below fills it from the search's current alert
            // summary.
            AlertSummary = new SearchAlertSummaryViewModel(null);

            Databases = _uiContext.ParameterizedViewModelFactory.CreateViewModel<SearchDatabaseCollectionViewModel, SearchContext, ISearch>(Context, search);

            Subtitle = _search.TimelineTitle;
            TypeOfSearch = _search.SearchType;
            // The expiry is shown in local time and refreshed on every state update.
            DateTimeFinished = _search.ActiveExpires.LocalDateTime;

            // Forces the binding to read CopyToFormMenuItem again, which builds a new menu item
            // for this search's input form.
            RaisePropertyChanged(nameof(CopyToFormMenuItem));

            // Runs synchronously so the view shows the current state before any background
            // submission starts.
            UpdateState();

            // Only a search still in the Pending state is submitted; any other state is just
            // displayed.
            if (search.SearchState == SearchState.Pending)
            {
                FireAndForgetSubmitSearch(search);
            }
        }

        private void FireAndForgetSubmitSearch(ISearch search)
        {
            // The task is deliberately not awaited; SubmitSearchAsync catches and logs every
            // exception itself.
            SubmitSearchAsync(search);
        }

        private async Task SubmitSearchAsync(ISearch search)
        {
            try
            {
                await search.SubmitAsync();
            }
            catch (Exception ex) // Avoid crashing the app on unmanaged background task
            {
                _logger.LogError(ex, "Failed to submit search");
            }
        }
        
        private void CleanupSearch()
        {
            if (_search != null)
            {
                // Handlers are detached before _search is replaced, so events from the old search
                // cannot update this view.
                _search.StateUpdated -= SearchOnStateUpdated;
                _search.ResponseReceived -= SearchOnResponsesUpdated;
            }

            if (_copyToFormMenuItem != null)
            {
                _copyToFormMenuItem.Destroy();
                _copyToFormMenuItem = null;
            }

            if(Databases != null)
            {
                Databases.Destroy();
                Databases = null;
            }

            // UpdateState uses a null-conditional call on AlertSummary, so it tolerates this gap
            // until the next setup.
            AlertSummary = null;
        }

        #endregion

        #region Event Handling

        /// <summary>
        /// async void event handler: the search may raise the event on any thread, and the update
        /// itself is run by the dispatcher.
        /// </summary>
        private async void SearchOnStateUpdated(object sender, EventArgs e)
        {
            await UpdateStateAsync();
        }

        private Task UpdateStateAsync()
        {
            // Runs UpdateState on the UI dispatcher, because it sets bound properties.
            return _uiDispatchService.InvokeAsync(UpdateState);
        }

        // This function should update any state that is needed for new properties raising a PropertyChanged event
        private void UpdateState()
        {
            // True only for the InProgress state; every other state, including Pending, reads as
            // not in progress.
            InProgress = _search.SearchState == SearchState.InProgress;
            // Passing a null alert summary here leaves the displayed values unchanged, because
            // Update ignores null.
            AlertSummary?.Update(_search.AlertSummary);
            DateTimeFinished = _search.ActiveExpires.LocalDateTime;
        }

        private void SearchOnResponsesUpdated(object sender, EventArgs e)
        {
            // The null check allows for a ResponseReceived event that arrives before setup
            // finishes or after cleanup.
            _search?.MarkNewResponsesAsRead();
        }

        private void GoToEditSearch()
        {
            // Opens a logging scope tagged with the EditSearch user action; the scope is disposed
            // when the method returns.
            using var _ = _logger.NewScope(s =>
            {
                s.UserAction(Infrastructure.ViewModels.Logging.UserAction.EditSearch);
            }, true);
            // Navigates back first, then publishes the message with this context's region name, so
            // only the input view in the same region reopens the form.
            GoBack();
            _messenger.Publish(new PopulateSearchMessage(_searchInputForm, Context.RegionName));
        }
        #endregion

        #region IDestructible
        public override void Destroy()
        {
            base.Destroy();
            // The flag is set before cleanup, so any later OnNavigatedTo returns without setting
            // up a new search.
            _isDestroyed = true;
            CleanupSearch();
        }
        #endregion

        #region Private Data
        bool _inProgress;
        DateTime _dateTimeFinished;
        private SearchType _typeOfSearch;

        /// <summary>
        /// Compared with Equals in OnNavigatedTo to decide whether a navigation brings a different
        /// search.
        /// </summary>
        private ISearch _search;
        private ISearchInputForm _searchInputForm;
        private bool _isDestroyed;

        private ActionCommand _goToEditSearchCommand;
        private ActionCommand _addSearchInputToRecordCommand;
        private SearchDatabaseCollectionViewModel _databases;
        private SearchAlertSummaryViewModel _alertSummary;
        #endregion
    }
}
