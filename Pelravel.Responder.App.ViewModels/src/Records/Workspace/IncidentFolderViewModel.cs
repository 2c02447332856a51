/*
 * Gathers the forms and notes of one CAD incident into a folder that is itself an IWorkspaceItem,
 * so a folder and its children can sit in the same workspace lists. Initialize must run first. It
 * wires the shared filter and builds the incident details. It then subscribes to the folder's form
 * and note caches, whose adds and removes are handled on the UI scheduler and become child view
 * models in one keyed collection. Two filtered views over that collection back the All and To Do
 * lists. Every change to a child, the incident or the filter ends in OnItemsChanges or
 * RaiseItemChanges, which recompute the dates and raise ItemChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Windows.Input;
using DynamicData;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Models.Incident;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Cad.Incidents;
using Pelravel.Responder.App.ViewModels.Cad.Incidents.Reports;
using Pelravel.Responder.App.ViewModels.Cad.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Infrastructure.Util.Collections;
using Pelravel.Responder.Infrastructure.Util.Event;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.Menu;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace
{
    /// <summary>
    /// Folder row of the workspace: it owns its child items and mirrors their state into its own
    /// IWorkspaceItem members. Destroy releases every subscription that Initialize makes.
    /// </summary>
    public class IncidentFolderViewModel :
        BaseLoggingViewModel,
        IParameterizedViewModel<IIncidentFolder, INavigationContext, WorkspaceFilter>,
        IWorkspaceItem
    {
        private WorkspaceFilter _filter;
        private IIncidentFolder _folder;
        /// <summary>
        /// Subscriptions to the folder's form and note caches, kept so Destroy can stop the add and
        /// remove callbacks.
        /// </summary>
        private IDisposable _formChanges;
        private IDisposable _noteChanges;
        private DateTimeOffset? _lastModifiedDateTime;
        private ActionCommandBase _editItemCommand;
        private CadIncidentGroupViewModel _incidentDetails;
        private readonly KeyedObservableCollection<IWorkspaceItem> _items;
        /// <summary>
        /// Cached result of UpdateIncidentFilter; while true, every readable child passes the All
        /// filter whatever its own text.
        /// </summary>
        private bool _incidentMatchesFilter;
        private DateTimeOffset? _groupedDateTime;
        private CopyIncidentToFormsMenuItem _copyToFormMenuItem;
        private DateTimeOffset? _createdDateTime;
        private bool _createdDateMatchesGroupDate;
        private INavigationContext _navigationContext;

        /// <inheritdoc cref="IWorkspaceItem.ItemChanged"/>
        public event EventListener<IWorkspaceItem> ItemChanged;

        public IncidentFolderViewModel(ILogger<IncidentFolderViewModel> logger, IUiContext uiContext)
            : base(logger, uiContext)
        {
            // Keyed by ClientId so RemoveItem can find a child from the ClientId of the removed
            // form or note.
            _items = new KeyedObservableCollection<IWorkspaceItem>(x => x.ClientId);
            AllItems = uiContext.CreateWorkspaceCollectionView(_items, nameof(CreatedDateTime));
            ToDoItems = uiContext.CreateWorkspaceCollectionView(_items, nameof(LastModifiedDateTime));
            // Both filter lambdas read Filter and _incidentMatchesFilter, which only get their
            // values in Initialize.
            AllItems.Filter = o => FilterAllItems((IWorkspaceItem) o);
            ToDoItems.Filter = o => FilterToDo((IWorkspaceItem) o);
        }

        /// <inheritdoc cref="IWorkspaceItem.AllItems"/>
        public ICollectionView AllItems { get; }

        /// <inheritdoc cref="IWorkspaceItem.ToDoItems"/>
        public ICollectionView ToDoItems { get; }

        /// <inheritdoc cref="IWorkspaceItem.HasItems"/>
        public bool HasItems => _items.Count > 0;

        /// <inheritdoc cref="IWorkspaceItem.HasForms"/>
        public bool HasForms => _items.OfType<BaseFormViewModel>().Any();

        /// <inheritdoc cref="IWorkspaceItem.HasToDoItems"/>
        public bool HasToDoItems => _items.Any(x => x.IsToDo);

        /// <inheritdoc cref="IWorkspaceItem.IsToDo"/>
        public bool IsToDo => ItemType == WorkspaceItemType.CurrentIncident || HasToDoItems;

        /// <inheritdoc cref="IWorkspaceItem.HasReadPermissions"/>
        public bool HasReadPermissions => true;

        /// <inheritdoc cref="IWorkspaceItem.CompletionStatus"/>
        public string CompletionStatus => string.Format(Resources.Workspace_FolderCompletionStatus, _items.Count(x => !x.IsToDo), _items.Count);

        /// <inheritdoc cref="IWorkspaceItem.ItemType"/>
        public WorkspaceItemType ItemType => IncidentDetails.Relationship == CadIncidentRelationship.MyCurrent ? WorkspaceItemType.CurrentIncident : WorkspaceItemType.OtherIncident;

        /// <inheritdoc cref="IWorkspaceItem.ClientId"/>
        public string ClientId => _folder.Id;

        /// <inheritdoc cref="IWorkspaceItem.MenuItemViewModels"/>
        public IEnumerable<MenuItemViewModel> MenuItemViewModels
        {
            get
            {
                // Yields nothing until CreateCopyMenuItem has built a menu item, so the menu is
                // empty before Initialize.
                if (CopyToFormMenuItem == null) yield break;
                yield return CopyToFormMenuItem;
            }
        }

        public CopyIncidentToFormsMenuItem CopyToFormMenuItem
        {
            get => _copyToFormMenuItem;
            private set => SetProperty(ref _copyToFormMenuItem, value);
        }

        /// <inheritdoc cref="IWorkspaceItem.EditItemCommand"/>
        public ICommand EditItemCommand => _editItemCommand ?? (_editItemCommand = CreateCommand<IWorkspaceItem>(UserAction.EditWorkspaceItem, EditItem));

        /// <inheritdoc cref="IWorkspaceItem.Filter"/>
        public WorkspaceFilter Filter
        {
            get => _filter;
            private set => SetProperty(ref _filter, value);
        }

        /// <inheritdoc cref="IWorkspaceItem.IncidentDetails"/>
        public CadIncidentGroupViewModel IncidentDetails
        {
            get => _incidentDetails;
            private set => SetProperty(ref _incidentDetails, value);
        }

        /// <inheritdoc cref="IWorkspaceItem.CreatedDateTime"/>
        public DateTimeOffset? CreatedDateTime
        {
            get => _createdDateTime;
            private set => SetProperty(ref _createdDateTime, value);
        }

        /// <inheritdoc cref="IWorkspaceItem.GroupedDateTime"/>
        public DateTimeOffset? GroupedDateTime
        {
            get => _groupedDateTime;
            private set => SetProperty(ref _groupedDateTime, value);
        }

        /// <inheritdoc cref="IWorkspaceItem.CreatedDateMatchesGroupDate"/>
        public bool CreatedDateMatchesGroupDate
        {
            get => _createdDateMatchesGroupDate;
            private set => SetProperty(ref _createdDateMatchesGroupDate, value);
        }

        /// <inheritdoc cref="IWorkspaceItem.LastModifiedDateTime"/>
        public DateTimeOffset? LastModifiedDateTime
        {
            get => _lastModifiedDateTime;
            private set => SetProperty(ref _lastModifiedDateTime, value);
        }

        /// <inheritdoc cref="IParameterizedViewModel{T1,T2,T3}.Initialize"/>
        public void Initialize(IIncidentFolder folder, INavigationContext navigationContext, WorkspaceFilter filter)
        {
            _folder = folder;
            _navigationContext = navigationContext;
            Filter = filter;
            // Unsubscribed in Destroy; the folder holds a handler on the shared filter object
            // until then.
            Filter.FilterChanged += FilterOnFilterChanged;

            // Needs _folder and Filter set above, and runs before the cache subscriptions so the
            // first children are filtered against the current search text.
            UpdateIncidentFilter();
            // Built before the cache subscriptions because every add or remove ends in
            // OnItemsChanges, which reads _incidentDetails.
            IncidentDetails = new CadIncidentGroupViewModel(_folder.CadIncident, _uiContext);
            _folder.CadIncident.ContentsChanged += CadIncidentOnContentsChanged;
            // Connect also reports the items already in the cache as adds, so existing forms
            // become children here; ObserveOn keeps _items changes on the UI scheduler.
            _formChanges = _folder.Forms.Connect().ObserveOn(_uiContext.DispatchService.Scheduler).OnItemAdded(OnFormAdded).OnItemRemoved(OnFormRemoved).Subscribe();
            _noteChanges = _folder.Notes.Connect().ObserveOn(_uiContext.DispatchService.Scheduler).OnItemAdded(OnNoteAdded).OnItemRemoved(OnNoteRemoved).Subscribe();
            CreateCopyMenuItem(_folder.CadIncident);
            // Computes the dates once even for an empty folder, since OnItemsChanges otherwise
            // runs only when a child or the incident changes.
            RefreshIncidentDetails();
        }

        private void OnFormRemoved(IForm form)
        {
            // An id that is not in _items is ignored by RemoveItem.
            RemoveItem(form.ClientId);
        }

        private void OnFormAdded(IForm form)
        {
            // Each child gets the same navigation context and the same Filter object as the
            // folder.
            AddItem(_uiContext.CreateFormWorkspaceItem(form, _navigationContext, Filter));
        }

        private void OnNoteRemoved(INote note)
        {
            RemoveItem(note.ClientId);
        }

        private void OnNoteAdded(INote note)
        {
            AddItem(_uiContext.CreateNoteWorkspaceItem(note, _navigationContext, Filter));
        }

        private void AddItem(IWorkspaceItem item)
        {
            // The parent is set before the child enters the collection, and its ItemChanged is
            // hooked only after the add; the dates and flags are recomputed last.
            item.SetParentFolder(this);
            _items.Add(item);
            item.ItemChanged += WorkspaceItemOnItemChanged;
            OnItemsChanges();
        }

        private void RemoveItem(string id)
        {
            // Removing an unknown id does nothing and raises no change.
            if (_items.TryGetValue(id, out var item))
            {
                item.SetParentFolder(null);
                _items.Remove(id);
                // Unhooks ItemChanged before destroying, so a destroyed child cannot call back
                // into the folder.
                DestroyItem(item);
                OnItemsChanges();
            }
        }

        private void DestroyItem(IWorkspaceItem item)
        {
            item.ItemChanged -= WorkspaceItemOnItemChanged;
            item.Destroy();
        }

        private void WorkspaceItemOnItemChanged(IWorkspaceItem item)
        {
            ToDoItems.Refresh();
            OnItemsChanges();
        }

        private void CadIncidentOnContentsChanged(object sender, EventArgs e)
        {
            // Queued onto the dispatcher so the refresh and the property changes it raises run on
            // the UI thread.
            _uiContext.DispatchService.InvokeAsync(RefreshIncidentDetails);
        }

        private void RefreshIncidentDetails()
        {
            // The incident details are refreshed before OnItemsChanges because the date
            // calculations read their creation and disposition times.
            _incidentDetails.RefreshDetails();
            OnItemsChanges();
        }

        private void OnItemsChanges()
        {
            // Order matters: CreatedDateMatchesGroupDate reads the GroupedDateTime that
            // UpdateGroupedAndCreatedDateTimes has just set.
            UpdateLastModified();
            UpdateGroupedAndCreatedDateTimes();
            // False when either date is missing; otherwise it compares calendar dates only, so
            // times of 08:00 and 23:00 on the same day match.
            CreatedDateMatchesGroupDate =
                GroupedDateTime.HasValue && IncidentDetails.CreatedDateTime.HasValue &&
                GroupedDateTime.Value.Date == IncidentDetails.CreatedDateTime.Value.Date;

            RaiseItemChanges();
        }

        private void UpdateGroupedAndCreatedDateTimes()
        {
            // Enumerates only children that pass the current filter. Descending order puts null
            // dates last, so FirstOrDefault is null only when the view is empty or every date is
            // null.
            var maxItemTime = AllItems
                .OfType<IWorkspaceItem>().Select(x => x.CreatedDateTime)
                .OrderByDescending(x => x).Select(x => x)
                .FirstOrDefault();

            // A disposition entry time, when present, takes the place of the incident creation
            // time.
            var fromDispositionTime = _incidentDetails.LatestDisposition?.WhenCadDispositionEntered;
            var fromCreatedTime = _incidentDetails.CreatedDateTime;

            var createdTimeOffset = fromDispositionTime ?? fromCreatedTime;

            // Takes the later of the newest child and the incident time. Example: a child created
            // at 10:00 and a disposition at 09:00 give 10:00. A null maxItemTime compares false,
            // so the incident time is kept.
            var groupedDateTimeOffset =
                maxItemTime > createdTimeOffset
                    ? maxItemTime
                    : createdTimeOffset;

            // The same instant feeds two properties: CreatedDateTime keeps the local time, and
            // GroupedDateTime keeps only its local calendar date.
            CreatedDateTime = groupedDateTimeOffset?.ToLocalTime();


            var groupedDateTime = groupedDateTimeOffset?.ToLocalTime().Date;
            GroupedDateTime = groupedDateTime;
        }

        private void UpdateLastModified()
        {
            // Only visible to-do children count toward the last-modified time.
            var maxDateTime = ToDoItems
                .OfType<IWorkspaceItem>().Select(x => x.LastModifiedDateTime)
                .OrderByDescending(x => x).Select(x => x)
                .FirstOrDefault();

            var incidentModifiedTime = _incidentDetails.CreatedDateTime;

            // The incident creation time acts as a floor. Example: a newest to-do change at 14:00
            // over an incident created at 09:00 gives 14:00.
            LastModifiedDateTime = maxDateTime > incidentModifiedTime ? maxDateTime : incidentModifiedTime;
        }

        private void RaiseItemChanges()
        {
            // These properties are computed on read, so their change notifications are raised by
            // hand.
            RaisePropertyChanged(nameof(HasItems));
            RaisePropertyChanged(nameof(HasForms));
            RaisePropertyChanged(nameof(HasToDoItems));
            RaisePropertyChanged(nameof(IsToDo));
            RaisePropertyChanged(nameof(ItemType));
            RaisePropertyChanged(nameof(CompletionStatus));
            // Raised after the notifications so listeners see the updated values.
            ItemChanged?.Invoke(this);
        }

        private void CreateCopyMenuItem(ICadIncident cadIncident)
        {
            // The previous menu item is destroyed before a new one is built for the incident.
            CopyToFormMenuItem?.Destroy();
            if (cadIncident != null) CopyToFormMenuItem = _uiContext.ParameterizedViewModelFactory.CreateViewModel<CopyIncidentToFormsMenuItem, ICadIncident>(cadIncident);
            // MenuItemViewModels is computed from CopyToFormMenuItem, so its change is raised by
            // hand.
            RaisePropertyChanged(nameof(MenuItemViewModels));
        }

        private void UpdateIncidentFilter()
        {
            // A null or empty search text counts as a match, so no search shows every readable
            // child.
            _incidentMatchesFilter = string.IsNullOrEmpty(Filter.SearchText) || _folder.CadIncident.ContainsText(Filter.SearchText);
        }

        private void FilterOnFilterChanged(object sender, EventArgs e)
        {
            // The incident match is recomputed first because both view filters read it; the views
            // are refreshed before RaiseItemChanges because ContainsTextFilter reads their counts.
            UpdateIncidentFilter();
            AllItems.Refresh();
            ToDoItems.Refresh();
            RaiseItemChanges();
        }

        /// <inheritdoc cref="IWorkspaceItem.ContainsTextFilter"/>
        public bool ContainsTextFilter(string textFilter, bool forTodo)
        {
            if (forTodo) return IsToDo && (_incidentMatchesFilter || ToDoItems.Count > 0);
            // For All, any visible child or an incident match keeps the folder.
            return AllItems.Count > 0 || _incidentMatchesFilter;
        }

        private bool FilterAllItems(IWorkspaceItem workspaceItem)
        {
            // An incident match shows all readable children; otherwise each child tests its own
            // text.
            return workspaceItem.HasReadPermissions && (_incidentMatchesFilter || workspaceItem.ContainsTextFilter(Filter.SearchText, false));
        }
        private bool FilterToDo(IWorkspaceItem workspaceItem)
        {
            // Besides read permission and text, a child must itself be to-do.
            return workspaceItem.HasReadPermissions && workspaceItem.IsToDo && (workspaceItem.ContainsTextFilter(Filter.SearchText, true) || _incidentMatchesFilter);
        }

        /// <summary>
        /// A null item is ignored.
        /// </summary>
        private void EditItem(IWorkspaceItem item) => item?.NavigateEdit();
        /// <inheritdoc cref="IWorkspaceItem.NavigateEdit"/>
        public void NavigateEdit() => NavigateEditInDialog();
        /// <inheritdoc cref="IWorkspaceItem.NavigateEditInDialog"/>
        public void NavigateEditInDialog() => _uiContext.ShowIncidentExpandedDialog(_folder.CadIncident);

        /// <inheritdoc cref="IWorkspaceItem.SetParentFolder"/>
        public void SetParentFolder(IncidentFolderViewModel parentFolder)
        {
        }

        /// <inheritdoc cref="IDestructible.Destroy"/>
        public void Destroy()
        {
            // Unhooks the incident and cache sources before the children are destroyed, so no new
            // callbacks arrive while tearing down.
            _folder.CadIncident.ContentsChanged -= CadIncidentOnContentsChanged;
            _formChanges?.Dispose();
            _noteChanges?.Dispose();
            AllItems?.Destroy();
            ToDoItems?.Destroy();
            // Every child is unhooked and destroyed; the entries stay in _items.
            _items.ForEach(DestroyItem);
            Filter.FilterChanged -= FilterOnFilterChanged;
            _copyToFormMenuItem?.Destroy();
        }
    }

    /// <summary>
    /// <see cref="WorkspaceItemType"/> Extensions
    /// </summary>
    public static class WorkspaceItemTypeExtensions
    {
        /// <summary>
        /// Determines whether the type is Incident Folder type or not
        /// </summary>
        /// <param name="itemType"></param>
        /// <returns></returns>
        public static bool IsIncident(this WorkspaceItemType itemType)
        {
            // Both incident kinds count as folders; every other item type does not.
            switch (itemType)
            {
                case WorkspaceItemType.CurrentIncident:
                case WorkspaceItemType.OtherIncident:
                    return true;
                default:
                    return false;
            }
        }
    }
}
