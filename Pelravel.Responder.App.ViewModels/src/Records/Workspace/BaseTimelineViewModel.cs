/*
 * Base for workspace timelines: a subclass supplies the pipeline that turns the shared workspace
 * cache into a bindable collection, and this class owns that subscription, the collection view and
 * the bound list of the items shown. Initialize sets the filter and must come before
 * InitializeCache, since the predicate dereferences Filter as items arrive. Each InitializeCache
 * call first tears down the previous subscription and view, so a timeline can be rebound to a new
 * cache.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DynamicData;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public abstract class BaseTimelineViewModel : BaseLoggingViewModel, IParameterizedViewModel<WorkspaceFilter>, IDestructible
{
    private ReadOnlyObservableCollection<IWorkspaceItem>? _collection;
    private ICollectionView? _collectionView;

    private ActionCommandBase? _editItemCommand;
    private IDisposable? _cacheSubscription;
    public abstract View ViewMode { get; }

    protected abstract IDisposable SubscribeToCacheChanges(SourceCache<IWorkspaceItem, string> cache,
        out ReadOnlyObservableCollection<IWorkspaceItem> bindingData);

    protected BaseTimelineViewModel(ILogger<BaseTimelineViewModel> logger, IUiContext uiContext) : base(logger,
        uiContext)
    {
    }

    /// <summary>
    /// Created on first access and reused afterwards.
    /// </summary>
    public ICommand EditItemCommand => _editItemCommand ??= CreateCommand<IWorkspaceItem>(UserAction.EditItem,
        EditItem);

    public IWorkspaceCache Cache { get; private set; }
    public WorkspaceFilter Filter { get; private set; }

    public ReadOnlyObservableCollection<IWorkspaceItem>? Collection
    {
        get => _collection;
        private set => SetProperty(ref _collection, value);
    }

    public void Initialize(WorkspaceFilter filter)
    {
        Filter = filter;
    }

    public void InitializeCache(IWorkspaceCache cache)
    {
        DestroyCache();

        Cache = cache;

        // The subclass's out collection becomes Collection, raising change notification, and the
        // default view over it is then configured through the subclass hook.
        _cacheSubscription = SubscribeToCacheChanges(cache.SourceCache, out var readOnlyObservableCollection);
        Collection = readOnlyObservableCollection;

        _collectionView = _uiContext.CollectionViewManager.GetDefaultView(Collection);

        InitialiseCollectionView(_collectionView);
    }

    protected virtual void InitialiseCollectionView(ICollectionView collectionView)
    {
    }

    protected virtual bool ShowItem(IWorkspaceItem item)
    {
        // Items without read permission are hidden whatever the search text is.
        return item.HasReadPermissions && FilterItem(item);
    }

    private bool FilterItem(IWorkspaceItem workspaceItem)
    {
        return string.IsNullOrWhiteSpace(Filter.SearchText)
               || workspaceItem.ContainsTextFilter(Filter.SearchText, ViewMode == View.Todo);
    }

    private void EditItem(IWorkspaceItem? item)
    {
        item?.NavigateEdit();
    }

    private void DestroyCache()
    {
        // The items shown belong to the shared cache, which destroys them; this timeline only
        // stops binding them.
        _cacheSubscription?.Dispose();

        _collectionView?.Destroy();
    }

    public void Destroy()
    {
        DestroyCache();
    }
}
