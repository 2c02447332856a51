/*
 * Presents one past search as a history row. Initialize copies the fixed fields of the search and
 * subscribes to its state and expiry events, and both events queue UpdateState on the UI
 * dispatcher. UpdateState copies the live state into properties whose setters raise notices for
 * the flags derived from them, then raises ItemUpdated so the owning folder can drop the row,
 * re-sort it or re-date it. The open command either refills the search form for an expired search
 * that kept its input or navigates to its results, and Destroy unhooks the model events.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Search.Logging;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Extensions;
using Pelravel.Responder.App.ViewModels.Search.Messages;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Properties;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.App.ViewModels.Search.Searching.SearchResults;
using Pelravel.Responder.Core.Configuration.Models.Product.Search;
using Pelravel.Responder.Core.DataModel.Services.Form.Entity;
using Pelravel.Responder.Core.DataModel.ViewModels.Entity;
using Pelravel.Responder.Infrastructure.Util.Filtering;
using Pelravel.Responder.Infrastructure.Util.Text;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System.Windows.Input;
using DataResources = Pelravel.Responder.Infrastructure.ViewModels.Properties.Resources;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public class SearchHistoryItemViewModel : BaseLoggingViewModel, IParameterizedViewModel<ISearch, SearchInfo, SearchHistoryFilter>, ISearchHistoryItemViewModel
{
    private const string ErrorToastKey = "SearchHistoryItemViewModelErrorToast";

    private SearchInfo _info;
    private DateTimeOffset _dateTimeOccurred;
    private bool _resultsExpired;
    private bool _resultsUpdated;
    private bool _isModelInProgress;
    private bool _isAwaitingResponseReDownload;
    private CopyToFormMenuItem _copyToFormMenuItem;

    private LoggingActionCommand _goToSearchCommand;

    public SearchHistoryItemViewModel(ILogger<SearchHistoryItemViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext) { }

    public void Initialize(ISearch model, SearchInfo searchInfo, SearchHistoryFilter searchFilter)
    {
        Model = model;
        Info = searchInfo;
        Filter = searchFilter;

        Id = Model.Id;
        Summary = Model.TimelineTitle;
        TypeOfSearch = Model.SearchType;
        DateTimeFinished = Model.ActiveExpires.LocalDateTime;
        _dateTimeOccurred = Model.TimeInitiated.LocalDateTime;
        _resultsExpired = Model.AreResponsesExpired;
        AlertSummary = new SearchAlertSummaryViewModel(model.AlertSummary);
        SubmitterName = Model.SubmitterName;

        Model.ExpiryTimeExceeded += ModelOnExpiryTimeExceeded;
        Model.StateUpdated += ModelOnStateUpdated;

        // Called directly so the derived flags and the footer are correct before the first event
        // arrives.
        UpdateState();
    }
    
    /// <summary>
    /// Built on first use and logged under UserAction.SearchHistoryItemOpen, with this search added
    /// as a scope.
    /// </summary>
    public ICommand GoToSearchCommand => _goToSearchCommand ??= CreateCommand(UserAction.SearchHistoryItemOpen, GoToSearch)
                .WithAdditionalScopes(s => s.Search(Model));

    // ISearchHistoryItemViewModel
    public SearchInfo Info
    {
        get => _info;
        private set => SetProperty(ref _info, value);
    }
    public SearchHistoryFilter Filter { get; private set; }

    public ISearch Model { get; private set; }
    public string Id { get; private set; }
    public string Summary { get; private set; }

    /// <summary>
    /// Mobile searches use a fixed resource label; every other type is labelled by its master
    /// entity.
    /// </summary>
    public string EntityLabel => TypeOfSearch is SearchType.Mobile 
        ? Resources.Search_Mobile 
        : TypeOfSearch.ToMasterEntity().ToLabel();
    
    public SearchType TypeOfSearch { get; private set; }
    public SearchAlertSummaryViewModel AlertSummary { get; private set; }
    /// <summary>
    /// Hides the submitter for searches the current user submitted and when no name is known.
    /// </summary>
    public bool ShowSubmitter => !string.IsNullOrEmpty(SubmitterName) && !Model.IsSubmittedByCurrentUser;
    public string FooterText => GenerateFooterText();
    public string SubmitterName { get; private set; }
    public DateTime? DateTimeFinished { get; private set; }

    /// <summary>
    /// Date part of the local start time, which the grouped view uses to put searches from the same
    /// day together.
    /// </summary>
    public DateTimeOffset? DateOccurred => _dateTimeOccurred.Date;

    public DateTimeOffset? DateTimeOccurred => _dateTimeOccurred;

    public bool ResultsExpired
    {
        get => _resultsExpired;
        private set
        {
            // HasNewResults and InProgress both read this flag, so their notices are raised only
            // when it actually changes.
            if (SetProperty(ref _resultsExpired, value))
            {
                RaisePropertyChanged(nameof(HasNewResults));
                RaisePropertyChanged(nameof(InProgress));
            }
        }
    }

    /// <summary>
    /// Evaluated again on every read, so the folder sees an entity search drop out as soon as its
    /// responses expire.
    /// </summary>
    public bool ShowItem => Model.ShowSearch(_info);

    /// <summary>
    /// Always false, so in views built by CreateSearchHistoryCollectionView a search sorts after
    /// any entry whose IsCurrentIncident is true and is then ordered by time.
    /// </summary>
    public bool IsCurrentIncident => false;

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
                RaisePropertyChanged(nameof(InProgress));
            }
        }
    }

    public bool HasNewResults => !_resultsExpired && _resultsUpdated;

    /// <summary>
    /// &amp;&amp; binds before ||, so a re-download shows progress even when results have expired.
    /// Example: expired true, in progress true and re-download false gives false, while re-download
    /// true gives true.
    /// </summary>
    public bool InProgress => !_resultsExpired && _isModelInProgress || _isAwaitingResponseReDownload;

    public bool ShowAlerts => !_resultsExpired && AlertSummary.NumOfPriorityAlerts > 0;

    public event EventHandler<ISearchHistoryItemViewModel> ItemUpdated;

    public IEnumerable<MenuItemViewModel> MenuItemViewModels
    {
        get
        {
            // The copy-to-report entry is offered only when the search kept its input form.
            if (Model.SearchInputForm is not null)
            {
                yield return CopyToFormMenuItem;
            }
        }
    }

    public CopyToFormMenuItem CopyToFormMenuItem => _copyToFormMenuItem ??=
        _uiContext.ParameterizedViewModelFactory.CreateViewModel<CopyToFormMenuItem, string, IEntitySource>(
            Resources.Search_AddSearchInputToReport, Model.SearchInputForm);

    private bool ShowResultCount => !_resultsExpired && !_isAwaitingResponseReDownload;

    private void ModelOnStateUpdated(object sender, EventArgs e)
    {
        DispatchUpdateState();
    }

    private void ModelOnExpiryTimeExceeded(object sender, SearchExpiryType e)
    {
        DispatchUpdateExpiry();
    }

    private void DispatchUpdateState()
    {
        // Queued through the dispatch service so property changes are raised from its scheduler
        // rather than from inside the model's event.
        _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void UpdateState()
    {
        AlertSummary.Update(Model.AlertSummary);
        ResultsExpired = Model.AreResponsesExpired;
        IsModelInProgress = Model.SearchState == SearchState.InProgress;
        ResultsUpdated = Model.HasNewResponses;
        IsAwaitingResponseReDownload = Model.IsAwaitingResponseReDownload;

        RaisePropertyChanged(nameof(ShowAlerts));
        RaisePropertyChanged(nameof(FooterText));

        // Raised last, after every property has its new value, so the folder's ShowItem, expiry
        // and time checks see the current state.
        ItemUpdated?.Invoke(this, this);
    }

    private void DispatchUpdateExpiry()
    {
        // Expiry reuses the full UpdateState, so an expired search refreshes every flag and
        // notifies its folder in the same way a state change does.
        _uiContext.DispatchService.InvokeAsync(UpdateState);
    }

    private void GoToSearch()
    {
        // If this is a search then do a new search, otherwise just go to the results.
        if (ResultsExpired && Model.SearchInputForm is not null)
        {
            // Publishes the saved input and the region name so the search screen is filled again,
            // instead of opening results that have expired.
            StartNewSearch();
        }
        else
        {
            ViewResults();
        }
    }

    private string GenerateFooterText()
    {
        var visibleElements = GetVisibleFooterElements();
        // Example: another user's search with 3 results that is neither expired nor re-downloading
        // gives the submitted-by text and the plural result text, joined by the vertical
        // separator; an expired search drops the count and adds the expired text.
        return visibleElements.ConcatenateWithSeparator(DataResources.Infrastructure_VerticalSeparator);
    }

    private IEnumerable<string> GetVisibleFooterElements()
    {
        if (ShowSubmitter)
        {
            yield return string.Format(Resources.Search_SubmittedByFormat, SubmitterName);
        }

        if (ShowResultCount)
        {
            // Exactly one result uses the singular format; zero and every other count use the
            // plural.
            var resultFormat = AlertSummary.TotalNumOfResults == 1
                ? Resources.Search_ResultSingular
                : Resources.Search_ResultPlural;

            yield return string.Format(resultFormat, AlertSummary.TotalNumOfResults);
        }

        if (IsAwaitingResponseReDownload)
        {
            yield return Resources.Search_RedownloadingResponses;
        }

        if (ResultsExpired)
        {
            yield return Resources.Search_ResultsExpired;
        }
    }

    private void ViewResults()
    {
        _uiContext.NavigationService.NavigateSearchResultsAsync(Info, Model);
    }

    private void StartNewSearch()
    {
        _uiContext.Messenger.Publish(new PopulateSearchMessage(Model.SearchInputForm, Info.RegionName));
    }

    public bool ContainsFilter(SearchHistoryFilter filter)
    {
        return Model.ContainsText(filter.SearchText);
    }

    public void Destroy()
    {
        Model.ExpiryTimeExceeded -= ModelOnExpiryTimeExceeded;
        Model.StateUpdated -= ModelOnStateUpdated;

        // The menu item exists only if CopyToFormMenuItem was read, hence the null check.
        _copyToFormMenuItem?.Destroy();
    }
}
