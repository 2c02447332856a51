/*
 * Shared base for the workspace timelines. Initialize receives the shared item cache and search
 * filter, then asks the subclass for a filtered, sorted subscription that binds into a read-only
 * collection. It wraps that collection in a collection view the subclass can configure. Items show
 * when the user has read permission and they match the search text. Destroy disposes the
 * subscription, destroys the bound items and destroys the view.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reactive.Linq;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using DynamicData;

namespace Pelravel.Responder.Records.ViewModels.Workspace
{
    public abstract class BaseTimelineViewModel : ViewModelBase, IParameterizedViewModel<SourceCache<IWorkspaceItem, string>, WorkspaceFilter>, IDestructible
    {
        private readonly ILogger<BaseTimelineViewModel> _logger;

        protected readonly IUiContext UiContext;
        private ICollectionView _collectionView;
        private ActionCommand<IWorkspaceItem> _editItemCommand;

        public abstract View ViewMode { get; }
        protected abstract IDisposable SubscribeToCacheChanges(SourceCache<IWorkspaceItem, string> cache,
            out ReadOnlyObservableCollection<IWorkspaceItem> bindingData);

        protected BaseTimelineViewModel(ILogger<BaseTimelineViewModel> logger, IUiContext uiContext)
        {
            _logger = logger;
            UiContext = uiContext;
        }

        public void Initialize(SourceCache<IWorkspaceItem, string> cache, WorkspaceFilter filter)
        {
            Cache = cache;
            Filter = filter;
            // Filter is assigned before subscribing because Connect replays the items already in
            // the cache through ShowItem, which reads Filter.SearchText.
            _cacheSubscription = SubscribeToCacheChanges(cache, out var workspace);
            Collection = workspace;
            // The view is requested only after Collection is set, since it is created over that
            // collection.
            _collectionView = UiContext.CollectionViewManager.GetDefaultView(Collection);
            InitialiseCollectionView(_collectionView);
        }

        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public ActionCommand<IWorkspaceItem> EditItemCommand => _editItemCommand ?? (_editItemCommand = new ActionCommand<IWorkspaceItem>(EditItem));
        public SourceCache<IWorkspaceItem, string> Cache { get; private set; }
        public WorkspaceFilter Filter { get; private set; }
        public ReadOnlyObservableCollection<IWorkspaceItem> Collection { get; private set; }
        private IDisposable _cacheSubscription;

        protected virtual void InitialiseCollectionView(ICollectionView collectionView)
        {
            // initialise grouping, sorting, filtering etc.
        }

        protected virtual bool ShowItem(IWorkspaceItem item)
        {
            return item.HasReadPermissions && FilterItem(item);
        }
        
        private bool FilterItem(IWorkspaceItem workspaceItem)
        {
            // An empty or whitespace search shows every item; otherwise the match is left to the
            // item's own ContainsTextFilter.
            if (string.IsNullOrWhiteSpace(Filter.SearchText))
            {
                return true;
            }
            return workspaceItem.ContainsTextFilter(Filter.SearchText);
        }

        private void EditItem(IWorkspaceItem item)
        {
            // A null command parameter does nothing.
            if (item != null)
            {
                item.NavigateEdit();
            }
        }

        public void Destroy()
        {
            // The subscription is disposed first, so the cache cannot change the collection while
            // its items are being destroyed.
            _cacheSubscription?.Dispose();
            var view = Collection;
            // Only items present in the bound collection at this moment are destroyed here.
            view?.ForEach(x => x.Destroy());
            
            (_collectionView as IDestructible)?.Destroy();
        }
    }
}
