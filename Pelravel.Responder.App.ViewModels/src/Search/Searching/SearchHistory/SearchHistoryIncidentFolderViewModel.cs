/*
 * Represents one incident folder in the search history: it mirrors the folder's visible searches
 * as child item view models, keeps them in a time-sorted filtered view, and rolls their state up
 * into a folder-level expiry flag and latest time. Initialize must run first, since it wires the
 * folder, the shared filter, incident change events and a DynamicData subscription whose adds and
 * removes create and destroy children on the UI scheduler. Every child change, filter change or
 * incident refresh ends in ItemUpdated, and Destroy undoes all those subscriptions.
 */
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Search.Messages;
using Pelravel.Responder.App.ViewModels.Search.Navigation;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;


public class SearchHistoryIncidentFolderViewModel : BaseLoggingViewModel, IParameterizedViewModel<IIncidentFolder, SearchInfo, SearchHistoryFilter>, ISearchHistoryItemViewModel
{
    private IIncidentFolder _folder;
    private CadIncidentGroupViewModel _incidentDetails;
    private bool _resultsExpired;
    private DateTimeOffset? _dateOccurred;
    private DateTimeOffset? _dateTimeOccurred;

    private readonly ICollectionView _collectionView;

    private IDisposable _searchChanges;

    /// <summary>
    /// Cached by UpdateIncidentFilter so the incident text is not searched once per child, and it
    /// must be recomputed before the view is refreshed.
    /// </summary>
    private bool _incidentMatchesFilter;

    public SearchHistoryIncidentFolderViewModel(ILogger<SearchHistoryIncidentFolderViewModel> logger, IUiContext uiContext)
        : base(logger, uiContext) 
    {
        Items = new KeyedObservableCollection<ISearchHistoryItemViewModel>(x => x.Id);

        // Always order by time (don't group by date as that would be a little weird and doesn't save real estate for the primary display area).
        _collectionView = _uiContext.CreateSearchHistoryCollectionView(Items, false);
        // For example, when the filter text is found in the incident, every child passes;
        // otherwise only the children whose own search contains the text pass.
        _collectionView.Filter += o => FilterItem((ISearchHistoryItemViewModel)o);
    }

    // ISearchHistoryItemViewModel
    public string Id => _folder.Id;
    
    public KeyedObservableCollection<ISearchHistoryItemViewModel> Items { get; }

    public SearchInfo Info { get; private set; }

    public SearchHistoryFilter Filter { get; private set; }

    public DateTimeOffset? DateOccurred => _dateOccurred;

    public DateTimeOffset? DateTimeOccurred => _dateTimeOccurred;

    public event EventHandler<ISearchHistoryItemViewModel> ItemUpdated;

    public bool ResultsExpired => _resultsExpired;

    /// <summary>
    /// The view count reflects filtering, so a folder that has no children, or whose children are
    /// all filtered out, reports that it should be hidden.
    /// </summary>
    public bool ShowItem => _collectionView.Count > 0;

    public bool IsCurrentIncident => _incidentDetails.Relationship == CadIncidentRelationship.MyCurrent;

    public CadIncidentGroupViewModel IncidentDetails => _incidentDetails;

    public IEnumerable<MenuItemViewModel> MenuItemViewModels => [];

    public void Initialize(IIncidentFolder folder, SearchInfo searchInfo, SearchHistoryFilter filter)
    {
        _folder = folder;
        Info = searchInfo;

        Filter = filter;
        Filter.FilterChanged += OnFilterChanged;
        UpdateIncidentFilter();

        var details = new CadIncidentGroupViewModel(_folder.CadIncident, _uiContext);
        SetProperty(ref _incidentDetails, details, nameof(IncidentDetails));

        _folder.CadIncident.ContentsChanged += CadIncidentOnContentsChanged;
        
        // Update the folder in the list when Searches in the folder are updated.
        _searchChanges = _folder.Searches.Connect()
            .Filter(x => x.ShowSearch(searchInfo))
            .ObserveOn(_uiContext.DispatchService.Scheduler)
            .OnItemAdded(OnSearchAdded)
            .OnItemRemoved(OnSearchRemoved, true) // need to do updates when invalidated
            .Subscribe();

        // Runs once after wiring to compute expiry and time from whatever children have been added
        // so far and to raise the first notifications.
        RefreshIncidentDetails();
    }

    private void UpdateIncidentFilter()
    {
        _incidentMatchesFilter = string.IsNullOrEmpty(Filter.SearchText) || _folder.CadIncident.ContainsText(Filter.SearchText);
    }

    private void OnFilterChanged(object sender, EventArgs e)
    {
        UpdateIncidentFilter();

        // Refresh re-runs FilterItem over every child, so UpdateIncidentFilter must come first or
        // the view would use the previous incident match.
        _collectionView?.Refresh();

        // Filter always updates
        ItemUpdated?.Invoke(this, this);
    }

    private void OnSearchRemoved(ISearch search)
    {
        if (Items.TryGetValue(search.Id, out var model))
        {
            Items.Remove(model);
            DestroyItem(model);
            OnItemsUpdated();
        }
    }

    private void OnSearchAdded(ISearch search)
    {
        // ShowSearch is tested again when the add is handled, so a search that no longer passes at
        // that point is not added.
        if (!search.ShowSearch(Info))
        {
            return;
        }       

        var vm = _uiContext.CreateSearchViewModel(search, Info, Filter);
        vm.ItemUpdated += HistoryItemOnItemUpdated;
        Items.Add(vm);
        OnItemsUpdated();
    }

    private void CadIncidentOnContentsChanged(object sender, EventArgs e)
    {
        _uiContext.DispatchService.InvokeAsync(RefreshIncidentDetails);
    }

    private void RefreshIncidentDetails()
    {
        _incidentDetails.RefreshDetails();
        OnItemsUpdated();
        RaisePropertyChanged(nameof(IsCurrentIncident));
    }

    private void HistoryItemOnItemUpdated(object sender, ISearchHistoryItemViewModel vm)
    {
        // A child whose search stops passing ShowSearch, for example an entity search whose
        // responses have expired, is removed and destroyed here.
        if (!vm.ShowItem)
        {
            Items.Remove(vm);
            DestroyItem(vm);
        }

        OnItemsUpdated();
    }

    private void OnItemsUpdated()
    {
        UpdateExpiry();
        UpdateDateOccurred();

        ItemUpdated?.Invoke(this, this);
    }

    private void UpdateExpiry()
    {
        // All returns true for an empty list, so a folder with no children counts as expired.
        bool allExpired = Items.All(x => x.ResultsExpired);

        SetProperty(ref _resultsExpired, allExpired, nameof(ResultsExpired));
    }

    private void UpdateDateOccurred()
    {
        // Latest child time; when there are no children, FirstOrDefault yields null.
        var resultsTime = Items
            .Select(x => x.DateTimeOccurred)
            .OrderByDescending(x => x)
            .Select(x => x)
            .FirstOrDefault();

        var incidentTime = _incidentDetails.CreatedDateTime;

        // Latest time always wins
        var latestTime = resultsTime > incidentTime ? resultsTime : incidentTime;

        // Example: the newest child is at 14:05 and the incident was created at 09:30, which gives
        // 14:05 and that day's date; with no children the null makes the comparison false, so the
        // incident time is used.
        SetProperty(ref _dateTimeOccurred, latestTime, nameof(DateTimeOccurred));
        SetProperty(ref _dateOccurred, latestTime?.Date, nameof(DateOccurred));
    }

    public bool ContainsFilter(SearchHistoryFilter filter)
    {
        // Ignores its argument and reports whether any child currently passes this folder's view
        // filter, which already reads the shared Filter.
        return _collectionView.Count > 0;
    }

    private bool FilterItem(ISearchHistoryItemViewModel item)
    {
        return _incidentMatchesFilter || item.ContainsFilter(Filter);
    }

    private void DestroyItem(ISearchHistoryItemViewModel item)
    {
        item.ItemUpdated -= HistoryItemOnItemUpdated;
        item.Destroy();
    }

    public void Destroy()
    {
        // Unhooks every handler that Initialize attached and disposes the subscription so the
        // folder and incident no longer call into this view model, then destroys each child.
        _folder.CadIncident.ContentsChanged -= CadIncidentOnContentsChanged;

        Filter.FilterChanged -= OnFilterChanged;

        _searchChanges?.Dispose();

        _collectionView?.Destroy();
        Items?.ForEach(DestroyItem);
    }
}
