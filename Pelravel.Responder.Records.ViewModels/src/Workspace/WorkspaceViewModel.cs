/*
 * Builds the records workspace. Notes, forms and call-for-service records from their services
 * become workspace item view models in one SourceCache keyed by ClientId. The to-do and all-items
 * timelines share that cache and a single search filter. Each service change set is split into
 * adds and removes, converted, and applied to the cache. The cache's add and remove callbacks hook
 * each item's change event and destroy removed items. An item change refreshes the cache at once
 * while the workspace is its region's current view; otherwise it is held and flushed when the
 * workspace becomes visible again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Infrastructure.ViewModels.Sync;
using Pelravel.Responder.Records.Services;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.IncidentRecord;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.Services.Utils;
using Pelravel.Responder.Records.ViewModels.Forms;
using Pelravel.Responder.Records.ViewModels.IncidentRecord;
using Pelravel.Responder.Records.ViewModels.Notes.Workspace;
using DynamicData;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Attributes;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;

namespace Pelravel.Responder.Records.ViewModels.Workspace
{
    public class WorkspaceViewModel : ViewModelNavigationBase
    {
        private readonly ILogger<WorkspaceViewModel> _logger;
        private readonly ILoggerFactory _loggerFactory;
        private readonly IUiContext _uiContext;
        private readonly IIncidentRecordsService _incidentRecordsService;
        private BaseTimelineViewModel _selectedView;
        private string _searchWatermark;

        private readonly SourceCache<IWorkspaceItem, string> _itemsCache;
        private readonly IDisposable _formsChangeSubscription;
        private readonly IDisposable _noteChangeSubscription;
        private readonly IDisposable _itemCacheSubscription;
        private readonly IDisposable _incidentRecordSubscription;
        /// <summary>
        /// Keyed by ClientId, so several changes to one item while the workspace is hidden collapse
        /// into a single refresh.
        /// </summary>
        private Dictionary<string, IWorkspaceItem> _pendingItemChanges;
        /// <summary>
        /// True only while this view model is its region's current view; maintained by
        /// UpdateVisibility.
        /// </summary>
        private bool _isVisibleInView;

        public WorkspaceViewModel(
            ILoggerFactory loggerFactory,
            IUiContext uiContext,
            INotesService notesService,
            IFormsService formsService,
            IFeatureService featureService,
            IGlobalSyncViewModel globalSync,
            IIncidentRecordsService incidentRecordsService)
        {
            _loggerFactory = loggerFactory;
            _logger = _loggerFactory.CreateLogger<WorkspaceViewModel>();
            _uiContext = uiContext;
            _incidentRecordsService = incidentRecordsService;

            _pendingItemChanges = new Dictionary<string, IWorkspaceItem>();
            _itemsCache = new SourceCache<IWorkspaceItem, string>(x => x.ClientId);
            // This subscription exists before any service feed is connected, so every item added
            // later gets its ItemChanged handler.
            _itemCacheSubscription = _itemsCache.Connect()
                .OnItemAdded(OnItemAdded)
                .OnItemRemoved(OnItemRemoved)
                .Subscribe();
            GlobalSync = globalSync;
            // Changing the search text refreshes every cache entry, which makes both timelines
            // re-evaluate their filters.
            Filter = new WorkspaceFilter(RefreshFilter);
            // Both timelines are built over the same cache and filter, so one item instance can
            // appear in both lists.
            ToDoTimeline = _uiContext.ParameterizedViewModelFactory.CreateViewModel<ToDoTimelineViewModel, SourceCache<IWorkspaceItem, string>, WorkspaceFilter>(_itemsCache, Filter);
            AllItemsTimeline = _uiContext.ParameterizedViewModelFactory.CreateViewModel<AllItemsTimelineViewModel, SourceCache<IWorkspaceItem, string>, WorkspaceFilter>(_itemsCache, Filter);
            
            // Each feed is subscribed only when its feature is enabled. Otherwise its subscription
            // field stays null, which Destroy allows for.
            if (featureService.IsNotesEnabled())
            {
                _noteChangeSubscription = notesService.ConnectToNoteChanges()
                    .ObserveOn(uiContext.DispatchService.Scheduler)
                    .Subscribe(OnNotesCollectionChanged);
            }
            if (featureService.IsFormsEnabled())
            {
                _formsChangeSubscription = formsService.ConnectToFormChanges()
                .Filter(x => !x.IsCallForService())
                .ObserveOn(uiContext.DispatchService.Scheduler)
                .Subscribe(OnFormsCollectionChanged);

                if (_incidentRecordsService.SupportedIncidentRecordType == IncidentRecordType.CallForService)
                {
                    _incidentRecordSubscription = incidentRecordsService.ConnectToIncidentRecords()
                        .ObserveOn(uiContext.DispatchService.Scheduler)
                        .Subscribe(OnIncidentRecordsCollectionChanged);
                }
            }

            // The to-do timeline is the initial selection.
            SelectedView = ToDoTimeline;

            SetWatermark();
        }

        private void OnSelectedViewChanged()
        {
            SetWatermark();
        }

        private void RefreshFilter()
        {
            _itemsCache.Refresh();
        }

        public ToDoTimelineViewModel ToDoTimeline { get; }
        public AllItemsTimelineViewModel AllItemsTimeline { get; }
        public WorkspaceFilter Filter { get; }
        public IGlobalSyncViewModel GlobalSync { get; }

        public string SearchWatermark
        {
            get => _searchWatermark;
            private set => SetProperty(ref _searchWatermark, value);
        }

        public BaseTimelineViewModel SelectedView
        {
            get => _selectedView;
            set
            {
                if (SetProperty(ref _selectedView, value))
                {
                    OnSelectedViewChanged();
                }
            }
        }

        /// <summary>
        /// The yield order sets the order in which the two timelines are listed.
        /// </summary>
        public IEnumerable<BaseTimelineViewModel> Views
        {
            get
            {
                yield return ToDoTimeline;
                yield return AllItemsTimeline;
            }
        }

        private void SetWatermark()
        {
            // The generic watermark is used when SelectedView is null or is some other timeline
            // type.
            if (SelectedView is ToDoTimelineViewModel)
            {
                SearchWatermark = Records.ViewModels.Properties.Resources.Workspace_SearchTodoWatermark;
            }
            else if (SelectedView is AllItemsTimelineViewModel)
            {
                SearchWatermark = Records.ViewModels.Properties.Resources.Workspace_SearchAllItemsWatermark;
            }
            else
            {
                SearchWatermark = Records.ViewModels.Properties.Resources.Records_WorkspaceSearchWatermark;
            }
        }
        
        private void OnFormsCollectionChanged(IChangeSet<IForm, string> changeSet)
        {
            AddOrRemoveWorkspaceItems(changeSet, AddForms, RemoveForms);
        }
        
        private void OnIncidentRecordsCollectionChanged(IChangeSet<IEditableIncidentRecord, string> changeSet)
        {
            AddOrRemoveWorkspaceItems(changeSet, AddIncidentRecords, RemoveCallForServiceRecords);
        }

        private void OnNotesCollectionChanged(IChangeSet<INote, string> changeSet)
        {
            AddOrRemoveWorkspaceItems(changeSet, AddNotes, RemoveNotes);
        }

        /// <summary>
        /// For each change set, adds run before removes, and only those two reasons are handled.
        /// For example, a set with one Add and one Update adds one item and ignores the update.
        /// </summary>
        private void AddOrRemoveWorkspaceItems<T>(IChangeSet<T, string> changeSet, Action<IEnumerable<T>> addAction, Action<IEnumerable<T>> removeAction)
        {
            addAction(FilterChangeByReason(changeSet, ChangeReason.Add));
            removeAction(FilterChangeByReason(changeSet, ChangeReason.Remove));
        }

        private IEnumerable<T> FilterChangeByReason<T>(IChangeSet<T, string> changeSet, ChangeReason reason)
        {
            // Current is the value carried by each change; for a removal it is the item that was
            // removed.
            return changeSet
                .Where(x => x.Reason == reason)
                .Select(x => x.Current);
        }

        private void AddForms(IEnumerable<IForm> forms)
        {
            AddWorkspaceItems(forms.Select(CreateFormWorkspaceItem));
        }

        private IWorkspaceItem CreateFormWorkspaceItem(IForm form)
        {
            return FormExtensions
                .CreateTypedFormViewModel<FormViewModel>(_uiContext, form)
                .InitialiseFilter(Filter);
        }

        private void RemoveForms(IEnumerable<IForm> forms)
        {
            RemoveWorkspaceItems(forms.Select(x => x.ClientId));
        }

        private void AddIncidentRecords(IEnumerable<IEditableIncidentRecord> incidentRecords)
        {
            AddWorkspaceItems(incidentRecords.Select(CreateCallForServiceWorkspaceItem));
        }

        private IWorkspaceItem CreateCallForServiceWorkspaceItem(IEditableIncidentRecord incidentRecord)
        {
            var callForServiceViewModel = _uiContext.ParameterizedViewModelFactory
                .CreateViewModel<CallForServiceViewModel, IEditableIncidentRecord>(incidentRecord);

            return callForServiceViewModel.InitialiseFilter(Filter);
        }

        private void RemoveCallForServiceRecords(IEnumerable<IEditableIncidentRecord> incidentRecords)
        {
            // Call-for-service items are removed by their record's FormClientId, not by a ClientId
            // of the record itself.
            RemoveWorkspaceItems(incidentRecords.Select(x => x.FormClientId));
        }

        private void AddNotes(IEnumerable<INote> notes)
        {
            AddWorkspaceItems(notes.Select(CreateNoteWorkspaceItem));
        }

        private IWorkspaceItem CreateNoteWorkspaceItem(INote note)
        {
            var noteWorkspaceItem = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteWorkspaceItem, INote>(note);
            return noteWorkspaceItem.InitialiseFilter(Filter);
        }

        private void RemoveNotes(IEnumerable<INote> notes)
        {
            RemoveWorkspaceItems(notes.Select(x => x.ClientId));
        }

        private void AddWorkspaceItems(IEnumerable<IWorkspaceItem> items)
        {
            // An item whose ClientId is already cached replaces the existing entry.
            _itemsCache.AddOrUpdate(items);
        }

        private void RemoveWorkspaceItems(IEnumerable<string> ids)
        {
            // Ids that are not in the cache have nothing to remove.
            _itemsCache.Remove(ids);
        }

        private void OnItemRemoved(IWorkspaceItem item)
        {
            // The handler is unhooked before Destroy so the destroyed item cannot call back into
            // the workspace.
            item.ItemChanged -= OnItemChanged;
            item.Destroy();
        }
        
        private void OnItemAdded(IWorkspaceItem item)
        {
            item.ItemChanged += OnItemChanged;
        }

        private void OnItemChanged(IWorkspaceItem item)
        {
            if (_isVisibleInView)
            {
                // Refreshing one entry re-runs the timelines' filter and sort for that item, for
                // example after its to-do state changes.
                _itemsCache.Refresh(item);
            }
            else
            {
                // While the workspace is hidden, only the latest instance for each ClientId is
                // kept.
                _pendingItemChanges[item.ClientId] = item;
            }
        }

        public override void OnNavigatedTo(IRegion region, NavigationParameters p)
        {
            base.OnNavigatedTo(region, p);
            // Listening to Navigated lets visibility follow later navigation inside the same
            // region.
            Region.Navigated += RegionOnNavigated;
            UpdateVisibility();
        }

        public override void OnNavigatingFrom(IRegion region)
        {
            base.OnNavigatingFrom(region);
            Region.Navigated -= RegionOnNavigated;
            UpdateVisibility();
        }

        private void RegionOnNavigated(object sender, NavigationEventArgs e)
        {
            UpdateVisibility();
        }

        private void UpdateVisibility()
        {
            // A null Region counts as not visible.
            var isVisible = Equals(Region?.Current, this);
            // SetProperty returns true only when the value changes, so OnVisibilityChanged runs
            // once per transition.
            if (SetProperty(ref _isVisibleInView, isVisible))
            {
                OnVisibilityChanged();
            }
        }

        private void OnVisibilityChanged()
        {
            if (_isVisibleInView)
            {
                // Pending changes are flushed only when the workspace becomes visible, then
                // cleared so they are not refreshed twice.
                _itemsCache.Refresh(_pendingItemChanges.Values);
                _pendingItemChanges.Clear();
            }
        }
        
        public override void Destroy()
        {
            base.Destroy();

            Region.Navigated -= RegionOnNavigated;

            // The timelines and the filter are destroyed before the subscriptions and the cache
            // they read from are disposed.
            ToDoTimeline?.Destroy();
            AllItemsTimeline?.Destroy();
            Filter?.Destroy();

            _itemCacheSubscription?.Dispose();
            _formsChangeSubscription?.Dispose();
            _noteChangeSubscription?.Dispose();
            _incidentRecordSubscription?.Dispose();
            // The cache is disposed last, after every subscription to it is gone.
            _itemsCache?.Dispose();
        }
    }
}
