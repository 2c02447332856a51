/*
 * Builds one keyed cache that groups recent searches under incident folders. Every incident folder
 * becomes a folder view model, and searches in the orphan folder, which belong to no incident,
 * appear as standalone entries. Both streams are observed on the UI dispatcher and feed the same
 * cache, so folder and search Ids share one key space. Each added item is subscribed to its
 * ItemUpdated event so that updates refresh its entry, and removed items are dropped and
 * destroyed. Nothing appears until Initialize runs; Destroy ends both subscriptions and then
 * destroys every cached item.
 */
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Search.Models;
using Pelravel.Responder.App.ViewModels.Search.Searching.Entity;
using Pelravel.Responder.Infrastructure.Util.DynamicData;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Microsoft.Extensions.Logging;
using System;
using System.Reactive.Linq;

namespace Pelravel.Responder.App.ViewModels.Search.Searching.SearchHistory;

public partial class SearchHistoryCacheGrouped : ISearchHistoryCache
{
    private readonly ILogger<SearchHistoryCacheGrouped> _logger;
    
    private readonly IIncidentFolderService _incidentFolderService;

    private readonly IUiContext _uiContext;

    private SearchInfo _info;
    private SearchHistoryFilter _filter;
    private IDisposable _incidentFolderChanges;
    private IDisposable _searchChanges;

    public SearchHistoryCacheGrouped(ILogger<SearchHistoryCacheGrouped> logger, IUiContext uiContext, 
        IIncidentFolderService folderService)
    {
        _logger = logger;
        _incidentFolderService = folderService;
        _uiContext = uiContext;
        Cache = new SourceCache<ISearchHistoryItemViewModel, string>(x => x.Id);
    }
    
    public SourceCache<ISearchHistoryItemViewModel, string> Cache { get; }
    
    /// <summary>
    /// Stores the context and filter before subscribing, because the handlers read them when they
    /// create view models.
    /// </summary>
    public void Initialize(SearchInfo info, SearchHistoryFilter filter)
    {
        _info = info;
        _filter = filter;

        // For incident folders
        _incidentFolderChanges = _incidentFolderService.Folders.Connect()
            .ObserveOn(_uiContext.DispatchService.Scheduler)
            .OnItemAdded(OnFolderAdded)
            .OnItemRemoved(OnFolderRemoved, true)
            .Subscribe();
        
        // Add all standalone searches
        _searchChanges = _incidentFolderService.OrphanFolder.Searches.Connect()
            .ObserveOn(_uiContext.DispatchService.Scheduler)
            .OnItemAdded(OnSearchAdded, _logger)
            .OnItemRemoved(OnSearchRemoved, true)
            .Subscribe();
    }

    private void OnSearchRemoved(ISearch search)
    {
        // Removal goes by the search's Id, not by a view model instance.
        RemoveHistoryItem(search.Id);
    }

    private void OnSearchAdded(ISearch search)
    {
        AddHistoryItem(SearchHistoryExtensions.CreateSearchViewModel(_uiContext, search, _info, _filter));
    }

    private void OnFolderRemoved(IIncidentFolder folder)
    {
        RemoveHistoryItem(folder.Id);
    }

    private void OnFolderAdded(IIncidentFolder folder)
    {
        // Folders go through the folder view model factory, which also receives the search context
        // and filter.
        AddHistoryItem(SearchHistoryExtensions.CreateFolderViewModel(_uiContext, folder, _info, _filter));
    }

    private void AddHistoryItem(ISearchHistoryItemViewModel historyItem)
    {
        historyItem.ItemUpdated += HistoryItemOnItemUpdated;
        Cache.AddOrUpdate(historyItem);
    }

    private void RemoveHistoryItem(string id)
    {
        // An id with no cached view model is ignored.
        var historyItem = Cache.Lookup(id);
        if (historyItem.HasValue)
        {
            RemoveHistoryItem(historyItem.Value);
        }
    }

    private void RemoveHistoryItem(ISearchHistoryItemViewModel historyItem)
    {
        Cache.Remove(historyItem);
        // Taken out of the cache before it is unsubscribed and destroyed.
        DestroyItem(historyItem);
    }
        
    private void DestroyItem(ISearchHistoryItemViewModel searchHistoryItem)
    {
        searchHistoryItem.ItemUpdated -= HistoryItemOnItemUpdated;
        searchHistoryItem.Destroy();
    }
    
    private void HistoryItemOnItemUpdated(object sender, ISearchHistoryItemViewModel historyItem)
    {
        // Refresh re-emits the entry so grouped views re-evaluate it.
        Cache.Refresh(historyItem);
    }

    public void Destroy()
    {
        // Both subscriptions end before the items are destroyed, so no add or remove runs during
        // teardown.
        _incidentFolderChanges?.Dispose();
        _searchChanges?.Dispose();
        Cache?.Items.ForEach(DestroyItem);
    }
}
