/*
 * Presents one past search as a history row. Fixed details such as id, title, type and times are
 * copied from the search model once, in the constructor. Changing state is mirrored into bindable
 * flags: expiry, progress, new responses, pending re-download and alert counts. The model's
 * StateUpdated and ExpiryTimeExceeded events re-read the model on the UI dispatcher, and each flag
 * setter raises notifications for the computed flags that depend on it. Tapping the row either
 * republishes the search input to start a new search or navigates to the results. Destroy undoes
 * the event subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Form.Field.Errors;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Util.Parsing;
using Pelravel.Responder.Search.Services.Models;
using Pelravel.Responder.Search.ViewModels.Collections.Card;
using Pelravel.Responder.Search.ViewModels.Extensions;
using Pelravel.Responder.Search.ViewModels.Messages;
using Pelravel.Responder.Search.ViewModels.Navigation;
using Pelravel.Responder.Search.ViewModels.Searching.Entity;
using Pelravel.Responder.Search.ViewModels.Searching.SearchResults;
using Pelravel.Responder.Search.ViewModels.Properties;

namespace Pelravel.Responder.Search.ViewModels.Searching.SearchHistory
{
    public class SearchHistoryItemViewModel : LoggingBaseViewModel, IDestructible
    {
        private readonly ISearch _model;
        private readonly INavigationService _navigator;
        private readonly Infrastructure.ViewModels.Messaging.IMessenger _messenger;
        private readonly IUiContext _uiContext;
        /// <summary>
        /// Kept in local time, so DateOccurred, DateTimeOccurred and Timestamp are all derived from
        /// this one value.
        /// </summary>
        private readonly DateTimeOffset _dateTimeOccurred;
        /// <summary>
        /// The computed flags below read these backing fields directly, so each setter has to raise
        /// the notifications for those flags itself.
        /// </summary>
        private bool _resultsExpired;
        private bool _resultsUpdated;
        private bool _isModelInProgress;
        private bool _isAwaitingResponseReDownload;
        private readonly SearchContext _context;
        /// <summary>
        /// Created once and then updated in place by UpdateState, so bindings to AlertSummary keep
        /// the same instance.
        /// </summary>
        private SearchAlertSummaryViewModel _alertSummary;
        /// <summary>
        /// Created on first access of CopyToFormMenuItem and stays null if it is never read, which
        /// is why Destroy uses a null check.
        /// </summary>
        private CopyToFormMenuItem? _copyToFormMenuItem;

        public SearchHistoryItemViewModel(ISearch model, INavigationService navigator, Infrastructure.ViewModels.Messaging.IMessenger messenger, IUiContext uiContext, ILogger<SearchHistoryItemViewModel> logger, SearchContext context) : base(logger)
        {
            _model = model;
            _navigator = navigator;
            _messenger = messenger;
            _uiContext = uiContext;
            _context = context;

            GoToSearchCommand = new ActionCommand(GoToSearch);

            Id = _model.Id;
            Summary = _model.TimelineTitle;
            TypeOfSearch = _model.SearchType;
            // DateTimeFinished is taken from the model's ActiveExpires time, converted to local
            // time.
            DateTimeFinished = _model.ActiveExpires.LocalDateTime;

            _dateTimeOccurred = _model.TimeInitiated.LocalDateTime;

            // Assigned to the field, so no notification is raised during construction; the
            // UpdateState call below re-reads the value through the setter.
            _resultsExpired = _model.AreResponsesExpired;
            _alertSummary = new SearchAlertSummaryViewModel(model.AlertSummary);

            // The model holds these handlers, and through them this item, until Destroy removes
            // them.
            _model.ExpiryTimeExceeded += ModelOnExpiryTimeExceeded;
            _model.StateUpdated += ModelOnStateUpdated;
            // Runs directly on the constructing thread, unlike the event handlers, which go
            // through the dispatcher.
            UpdateState();
            UpdateExpiry();
        }

        public ICommand GoToSearchCommand { get; }
        public SearchAlertSummaryViewModel AlertSummary => _alertSummary;
        public string Id { get; }
        public string Summary { get; }
        /// <summary>
        /// Mobile searches use a resource string; every other search type is mapped to its master
        /// entity and that entity's label.
        /// </summary>
        public string EntityLabel => TypeOfSearch != SearchType.Mobile ? TypeOfSearch.ToMasterEntity().ToLabel() : Properties.Resources.Search_Mobile;
        public SearchType TypeOfSearch { get; }
        public DateTime? DateTimeFinished { get; }
        /// <summary>
        /// Date strips the time of day. For example, an occurrence at 14:30 gives midnight of the
        /// same day, with the same offset.
        /// </summary>
        public DateTimeOffset? DateOccurred => _dateTimeOccurred.Date;
        public DateTimeOffset? DateTimeOccurred => _dateTimeOccurred;
        public string Timestamp => DateParsing.ToTimeDisplayValue(DateTimeOccurred);
        /// <summary>
        /// Whether the results have expired and need to be cleared 
        /// </summary>
        public bool ResultsExpired
        {
            get => _resultsExpired;
            private set
            {
                // SetProperty returns true only on a real change, so the dependent flags are
                // re-announced only when expiry actually flips.
                if (SetProperty(ref _resultsExpired, value))
                {
                    RaisePropertyChanged(nameof(HasNewResults));
                    RaisePropertyChanged(nameof(InProgress));
                    RaisePropertyChanged(nameof(ShowAlerts));
                    RaisePropertyChanged(nameof(ShowResultCount));
                }
            }
        }

        /// <summary>
        /// Whether or not the results are in-progress
        /// </summary>
        public bool IsModelInProgress
        {
            get => _isModelInProgress;
            private set
            {
                if (SetProperty(ref _isModelInProgress, value))
                {
                    RaisePropertyChanged(nameof(InProgress));
                }
            }
        }

        /// <summary>
        /// Whether the local copy of the results are out of date with the results on the server
        /// </summary>
        public bool ResultsUpdated
        {
            get => _resultsUpdated;
            private set
            {
                if (SetProperty(ref _resultsUpdated, value))
                {
                    RaisePropertyChanged(nameof(HasNewResults));
                }
            }
        }

        public bool IsAwaitingResponseReDownload
        {
            get => _isAwaitingResponseReDownload;
            private set
            {
                if (SetProperty(ref _isAwaitingResponseReDownload, value))
                {
                    RaisePropertyChanged(nameof(ShowResultCount));
                    RaisePropertyChanged(nameof(InProgress));
                }
            }
        }

        /// <summary>
        /// Whether results are ready to be shown
        /// </summary>
        public bool HasNewResults => !_resultsExpired && _resultsUpdated;

        /// <summary>
        /// Whether the search results are in progress on the server or not yet downloaded
        /// </summary>
        public bool InProgress => (!_resultsExpired && _isModelInProgress) || _isAwaitingResponseReDownload;

        /// <summary>
        /// Alert counts change inside _alertSummary without passing through a setter here, so
        /// UpdateState raises ShowAlerts explicitly.
        /// </summary>
        public bool ShowAlerts => !_resultsExpired && AlertSummary.NumOfPriorityAlerts > 0;

        public bool ShowResultCount => !_resultsExpired && !_isAwaitingResponseReDownload;

        /// <summary>
        /// Yields the copy-to-form item only when the search has an input form; otherwise the
        /// sequence is empty. Enumerating it creates the menu item lazily.
        /// </summary>
        public IEnumerable<MenuItemViewModel> MenuItemViewModels
        {
            get
            {
                if (_model.SearchInputForm != null)
                {
                    yield return CopyToFormMenuItem;
                }
            }
        }

        /// <summary>
        /// Built on first access through the UI context's parameterized factory, with the label
        /// resource and the search input form. The ??= keeps a single instance, which is the one
        /// Destroy tears down.
        /// </summary>
        public CopyToFormMenuItem CopyToFormMenuItem => _copyToFormMenuItem ??=
            _uiContext.ParameterizedViewModelFactory.CreateViewModel<CopyToFormMenuItem, string, IEntitySource>(
                Properties.Resources.Search_AddSearchInputToReport,
                _model.SearchInputForm);

        [SuppressMessage("Usage", "MVVMTK0033:Avoid async void methods",
            Justification = "It's an event handler, anything won't be awaited, so must be async void")]
        private async void ModelOnStateUpdated(object? sender, EventArgs e)
        {
            await UpdateStateAsync();
        }

        [SuppressMessage("Usage", "MVVMTK0033:Avoid async void methods",
            Justification = "It's an event handler, anything won't be awaited, so must be async void")]
        private async void ModelOnExpiryTimeExceeded(object? sender, SearchExpiryType e)
        {
            await UpdateExpiryAsync();
        }

        private Task UpdateStateAsync()
        {
            return _uiContext.DispatchService.InvokeAsync(UpdateState);
        }

        private void UpdateState()
        {
            // The summary is refreshed first, so the ShowAlerts notification at the end of this
            // method reflects the new counts.
            _alertSummary.Update(_model.AlertSummary);
            ResultsExpired = _model.AreResponsesExpired;
            // Only SearchState.InProgress counts; any other state clears the flag.
            IsModelInProgress = _model.SearchState == SearchState.InProgress;
            ResultsUpdated = _model.HasNewResponses;
            IsAwaitingResponseReDownload = _model.IsAwaitingResponseReDownload;
            RaisePropertyChanged(nameof(ShowAlerts));
        }

        private Task UpdateExpiryAsync()
        {
            return _uiContext.DispatchService.InvokeAsync(UpdateExpiry);
        }

        private void UpdateExpiry()
        {
            ResultsExpired = _model.AreResponsesExpired;
        }

        private async void GoToSearch()
        {
            // The user-action scope is disposed when the method returns, which is after the
            // awaited navigation when that branch runs.
            using var _ = BeginUserActionScope(UserAction.Navigating);
            
            // A new search starts only when the results have expired and an input form exists.
            // Expired results without an input form still open the results view.
            if (ResultsExpired && _model.SearchInputForm != null)
            {
                StartNewSearch();
            }
            else
            {
                await ViewResultsAsync();
            }
        }

        private Task ViewResultsAsync()
        {
            return _navigator.NavigateSearchResultsAsync(_context, _model);
        }

        private void StartNewSearch()
        {
            // This item does not navigate here; it only publishes the saved input form together
            // with the context's region name.
            _messenger.Publish(new PopulateSearchMessage(_model.SearchInputForm, _context.RegionName));
        }

        /// <summary>
        /// Undoes the two constructor subscriptions and destroys the menu item if it was ever
        /// created.
        /// </summary>
        public void Destroy()
        {
            _model.ExpiryTimeExceeded -= ModelOnExpiryTimeExceeded;
            _model.StateUpdated -= ModelOnStateUpdated;
            _copyToFormMenuItem?.Destroy();
        }
    }
}
