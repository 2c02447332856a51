/*
 * Represents one searched database as a result row: its alert summary, its responses as child view
 * models, a new-responses flag and a derived result state. The collection's factory builds it and
 * must call Initialize. Initialize subscribes to the database's StateUpdated and ResponsesUpdated
 * events and to the shared group's StateChanged, then loads the current responses. Database events
 * go through the UI dispatch service before responses or state are refreshed, while group changes
 * recompute State directly. Destroy removes all three subscriptions and destroys the response view
 * models.
 */
using System.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Notifications;
using Pelravel.Responder.Infrastructure.ViewModels.Threading;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.Responses;
using Pelravel.Responder.App.ViewModels.Search.Properties;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults.SearchDatabase
{
    public class SearchDatabaseViewModel : ViewModelBase, 
        IParameterizedViewModel<SearchInfo, ISearchDatabase, SearchDatabaseGroupViewModel>
    {
        private readonly ILogger<SearchDatabaseViewModel> _logger;
        private SearchInfo _context;
        private readonly IUiDispatchService _uiDispatchService;
        private readonly IToastNotificationService _toastNotificationService;
        private readonly ISearchResponseViewModelFactory _searchResponseFactory;

        private bool _hasResponses;
        private bool _hasNewResponses;
        private bool _isSelected;
        private SearchDatabaseState _state;
        
        public SearchDatabaseViewModel(
            ILogger<SearchDatabaseViewModel> logger,
            IUiContext uiContext,
            ISearchResponseViewModelFactory searchResponseFactory)
        {
            _logger = logger;
            _uiDispatchService = uiContext.DispatchService;
            _toastNotificationService = uiContext.ToastNotificationService;
            _searchResponseFactory = searchResponseFactory;
        }

        public void Initialize(SearchInfo context, ISearchDatabase database, SearchDatabaseGroupViewModel group)
        {
            _context = context;

            DatabaseOrigin = database;
            Group = group;
            AlertSummary = new SearchAlertSummaryViewModel(database.AlertSummary);
            // Responses are kept in a collection keyed by Id, which UpdateResponses reconciles
            // against the database.
            SearchResponses = new OrderedObservableCollection<BaseSearchResponseViewModel>(x => x.Id);

            DatabaseOrigin.StateUpdated += DatabaseOnStateUpdated;
            DatabaseOrigin.ResponsesUpdated += DatabaseOnResponsesUpdated;
            Group.StateChanged += GroupOnStateChanged;

            UpdateResponses();
        }

        #region Properties

        public ISearchDatabase DatabaseOrigin { get; private set; }
        public string DatabaseName => DatabaseOrigin?.Label;
        public SearchDatabaseGroupViewModel Group { get; private set; }
        public SearchAlertSummaryViewModel AlertSummary { get; private set; }
        public OrderedObservableCollection<BaseSearchResponseViewModel> SearchResponses { get; private set; }
        /// <summary>
        /// True for a row with no database label whose alert summary reports an error. Because the
        /// value is computed, UpdateState raises its change.
        /// </summary>
        public bool IsNonDatabaseWithError => string.IsNullOrEmpty(DatabaseName) && AlertSummary.HasError;
        public bool IsRms => Group?.IsRms ?? false;

        public bool HasResponses 
        { 
            get => _hasResponses;
            private set => SetProperty(ref _hasResponses, value); 
        }

        public bool HasNewResponses 
        { 
            get => _hasNewResponses;
            private set => SetProperty(ref _hasNewResponses, value); 
        }

        public SearchDatabaseState State
        {
            get => _state;
            set => SetProperty(ref _state, value);
        }

        public bool IsSelected 
        { 
            get => _isSelected; 
            set 
            {
                if (SetProperty(ref _isSelected, value))
                {
                    OnIsSelectedChanged();
                }
            }
        }
        #endregion

        #region Response Updating
        private async void DatabaseOnResponsesUpdated(object sender, System.EventArgs e)
        {
            await UpdateResponsesAsync();
        }

        private System.Threading.Tasks.Task UpdateResponsesAsync()
        {
            return _uiDispatchService.InvokeAsync(UpdateResponses);
        }

        /// <summary>
        /// Syncs SearchResponses to DatabaseOrigin.Responses by Id, building a view model through
        /// the factory for each response not yet present. It then refreshes HasResponses, the
        /// new-responses flag and State. Any exception is logged and shown as an error toast
        /// instead of leaving the dispatched call.
        /// </summary>
        private void UpdateResponses()
        {
            try
            {
                SearchResponses.CreateUpdateRemove(
                    DatabaseOrigin.Responses,
                    x => x.Id,
                    x => _searchResponseFactory.CreateViewModel(_context, x)
                );

                HasResponses = DatabaseOrigin.HasResponses;
                UpdateHasNewResponses();
                UpdateSearchState();
            }
            catch (System.Exception ex)
            {
                _logger.LogError(ex, "Error updating search responses for database {databaseName}", DatabaseName);
                _toastNotificationService.ShowError(
                    string.Format(Resources.Search_DatabaseDisplayError, DatabaseName));
            }
        }

        /// <summary>
        /// A selected row never shows the new-responses flag; if it holds any new response, the
        /// database is told to mark all responses as read instead. Example: three responses with
        /// one IsNew give true when the row is not selected, and false plus a mark-as-read call
        /// when it is selected.
        /// </summary>
        private void UpdateHasNewResponses()
        {
            bool hasNewResponses = SearchResponses.Any(x => x.IsNew);

            if (IsSelected)
            {
                HasNewResponses = false;

                if (hasNewResponses)
                {
                    DatabaseOrigin.MarkAllResponsesAsRead();
                }

                return;
            }

            HasNewResponses = hasNewResponses;
        }
        #endregion Response Updating

        #region State Updating
        private void GroupOnStateChanged(object sender, System.EventArgs e)
        {
            UpdateSearchState();
        }

        private async void DatabaseOnStateUpdated(object sender, System.EventArgs e)
        {
            await UpdateStateAsync();
        }

        private System.Threading.Tasks.Task UpdateStateAsync()
        {
            return _uiDispatchService.InvokeAsync(UpdateState);
        }
        /// <summary>
        /// The alert summary must be updated before State is recomputed, because
        /// DetermineSearchState reads its HasError.
        /// </summary>
        private void UpdateState()
        {
            AlertSummary.Update(DatabaseOrigin.AlertSummary);
            RaisePropertyChanged(nameof(IsNonDatabaseWithError));
            UpdateSearchState();
        }
        private void UpdateSearchState()
        {
            State = DetermineSearchState(Group.IsSearching);
        }

        /// <summary>
        /// Error is returned only when the search is no longer in progress, there are no responses
        /// and the alert summary has an error. Otherwise any response gives Results and none gives
        /// NoResults. Example: in progress with zero responses and an error gives NoResults;
        /// finished with two responses and an error gives Results.
        /// </summary>
        public SearchDatabaseState DetermineSearchState(bool inProgress)
        {
            bool hasResults = SearchResponses.Any();
            if (!inProgress && !hasResults && AlertSummary.HasError)
            {
                return SearchDatabaseState.Error;
            }

            return hasResults ? SearchDatabaseState.Results : SearchDatabaseState.NoResults;
        }
        #endregion State Updating

        #region Event Handlers
        /// <summary>
        /// Selecting a row that shows new responses marks them read on the database.
        /// HasNewResponses itself is only recomputed in UpdateHasNewResponses.
        /// </summary>
        private void OnIsSelectedChanged()
        {
            if (HasNewResponses && IsSelected)
            {
                DatabaseOrigin.MarkAllResponsesAsRead();
            }
        }

        /// <summary>
        /// Call before discarding the row so that the database and the group no longer hold its
        /// handlers.
        /// </summary>
        public void Destroy()
        {
            DatabaseOrigin.StateUpdated -= DatabaseOnStateUpdated;
            DatabaseOrigin.ResponsesUpdated -= DatabaseOnResponsesUpdated;
            Group.StateChanged -= GroupOnStateChanged;
            SearchResponses?.ForEach(x => x.Destroy());
        }
        #endregion Event Handlers
    }
}
