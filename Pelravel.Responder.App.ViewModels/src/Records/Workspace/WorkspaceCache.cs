/*
 * Maintains a keyed cache of workspace items built from three record streams: notes, timeline
 * forms and, when configured, incident records. Initialize creates the cache and hooks its own add
 * and remove notifications. It then subscribes each enabled record stream on the UI scheduler.
 * Every change set is split into adds, which create view models through the UI context, and
 * removes, which drop items by key. Items report their own edits, which become cache refreshes,
 * and removal from the cache destroys the item. Destroy ends all subscriptions and then destroys
 * whatever items remain.
 */
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.IncidentRecord;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;
using Pelravel.Responder.Core.Configuration.Models.Agency.Forms.Info;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Util.Extensions;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public class WorkspaceCache : IParameterizedViewModel<INavigationContext, WorkspaceFilter>, IWorkspaceCache
{
    private readonly IUiContext _uiContext;
    private readonly IFeatureService _featureService;
    private readonly INotesService _notesService;
    private readonly IFormsService _formsService;
    private readonly IIncidentRecordsService _incidentRecordsService;
    /// <summary>
    /// Each subscription is created in Initialize and disposed in Destroy. The record-stream ones
    /// stay null when their feature is off, hence the null-conditional disposal.
    /// </summary>
    private IDisposable? _sourceCacheSubscription;
    private IDisposable? _noteChangeSubscription;
    private IDisposable? _formsChangeSubscription;
    private IDisposable? _incidentRecordSubscription;
    private INavigationContext? _navigationContext;

    public WorkspaceCache(IUiContext uiContext, IFeatureService featureService, INotesService notesService, IFormsService formsService, IIncidentRecordsService incidentRecordsService)
    {
        _uiContext = uiContext;
        _featureService = featureService;
        _notesService = notesService;
        _formsService = formsService;
        _incidentRecordsService = incidentRecordsService;
    }

    public WorkspaceFilter? Filter { get; private set; }
    /// <summary>
    /// Keyed by each item's ClientId, so adding an item whose key already exists replaces that
    /// entry instead of duplicating it.
    /// </summary>
    public SourceCache<IWorkspaceItem, string>? SourceCache { get; private set; }

    /// <summary>
    /// Must run before any record change arrives, because the item factories read the stored
    /// navigation context and filter with null-forgiving access.
    /// </summary>
    public void Initialize(INavigationContext navigationContext, WorkspaceFilter filter)
    {
        _navigationContext = navigationContext;
        Filter = filter;
        SourceCache = new SourceCache<IWorkspaceItem, string>(x => x.ClientId);
        // The cache's own hook is connected before any record stream is subscribed, so even the
        // first batch of items gets its change handler attached.
        _sourceCacheSubscription = SourceCache.Connect()
                                              .OnItemAdded(OnItemAdded)
                                              .OnItemRemoved(OnItemRemoved)
                                              .Subscribe();

        // Notes are tracked only when some note type is enabled.
        if (_featureService.GetEnabledNoteType() != NoteType.None)
        {
            // Change sets are moved onto the UI dispatcher's scheduler before they reach the
            // cache, because the items built from them are view models.
            _noteChangeSubscription = _notesService.ConnectToNoteChanges()
                                                   .ObserveOn(_uiContext.DispatchService.Scheduler)
                                                   .Subscribe(OnNotesCollectionChanged);
        }

        if (_featureService.IsFormsEnabled())
        {
            // Forms with any other timeline view type are filtered out before they reach the
            // cache.
            _formsChangeSubscription = _formsService.ConnectToFormChanges()
                                                    .Filter(x => x.FormInfo.TimelineViewType == TimelineViewType.Standard)
                                                    .ObserveOn(_uiContext.DispatchService.Scheduler)
                                                    .Subscribe(OnFormsCollectionChanged);
            
            // Incident records are listed only when forms are enabled, their form info uses the
            // CallForService view type and CAD is off.
            if (_incidentRecordsService.FormInfo.TimelineViewType == TimelineViewType.CallForService && !_featureService.IsCadEnabled())
            {
                _incidentRecordSubscription = _incidentRecordsService.ConnectToIncidentRecords()
                                                        .ObserveOn(_uiContext.DispatchService.Scheduler)
                                                        .Subscribe(OnIncidentRecordsCollectionChanged);
            }
        }
    }

    private void OnNotesCollectionChanged(IChangeSet<INote, string> changeSet)
    {
        AddOrRemoveWorkspaceItems(changeSet, AddNotes, RemoveNotes);
    }

    private void AddNotes(IEnumerable<INote> notes)
    {
        AddWorkspaceItems(notes.Select(CreateNoteWorkspaceItem));
    }

    private void RemoveNotes(IEnumerable<INote> notes)
    {
        RemoveWorkspaceItems(notes.Select(x => x.ClientId));
    }

    private IWorkspaceItem CreateNoteWorkspaceItem(INote note)
    {
        return _uiContext.CreateNoteWorkspaceItem(note, _navigationContext!, Filter!);
    }

    private void OnFormsCollectionChanged(IChangeSet<IForm, string> changeSet)
    {
        AddOrRemoveWorkspaceItems(changeSet, AddForms, RemoveForms);
    }

    private void AddForms(IEnumerable<IForm> forms)
    {
        AddWorkspaceItems(forms.Select(CreateFormWorkspaceItem));
    }

    private void RemoveForms(IEnumerable<IForm> forms)
    {
        RemoveWorkspaceItems(forms.Select(x => x.ClientId));
    }

    private IWorkspaceItem CreateFormWorkspaceItem(IForm form)
    {
        return _uiContext.CreateFormWorkspaceItem(form, _navigationContext!, Filter!);
    }

    private void OnIncidentRecordsCollectionChanged(IChangeSet<IEditableIncidentRecord, string> changeSet)
    {
        AddOrRemoveWorkspaceItems(changeSet, AddIncidentRecords, RemoveIncidentRecords);
    }

    private void AddIncidentRecords(IEnumerable<IEditableIncidentRecord> incidentRecords)
    {
        AddWorkspaceItems(incidentRecords.Select(CreateIncidentRecordWorkspaceItem));
    }

    private void RemoveIncidentRecords(IEnumerable<IEditableIncidentRecord> incidentRecords)
    {
        // Removal keys on FormClientId, so that value has to equal the ClientId of the item built
        // for the same record for the entry to be found.
        RemoveWorkspaceItems(incidentRecords.Select(x => x.FormClientId));
    }

    private IWorkspaceItem CreateIncidentRecordWorkspaceItem(IEditableIncidentRecord incidentRecord)
    {
        return _uiContext.CreateIncidentRecordWorkspaceItem(incidentRecord, _navigationContext!, Filter!);
    }

    /// <summary>
    /// Within one change set all adds are applied before all removes. Example: a set holding Add A,
    /// Remove B and Update C adds A and removes B's key. C is left untouched, since only the Add
    /// and Remove reasons are acted on.
    /// </summary>
    private void AddOrRemoveWorkspaceItems<T>(IChangeSet<T, string> changeSet, Action<IEnumerable<T>> addAction, Action<IEnumerable<T>> removeAction)
    {
        addAction(FilterChangeByReason(changeSet, ChangeReason.Add));
        removeAction(FilterChangeByReason(changeSet, ChangeReason.Remove));
    }

    private static IEnumerable<T> FilterChangeByReason<T>(IChangeSet<T, string> changeSet, ChangeReason reason)
    {
        // The result is lazy: it is enumerated only when the add or remove step hands it to the
        // cache, and Current is the record as carried by the change.
        return changeSet.Where(x => x.Reason == reason)
                        .Select(x => x.Current);
    }

    /// <summary>
    /// Runs from the cache subscription, so every removal, including one made through
    /// RemoveWorkspaceItems, ends with the item destroyed.
    /// </summary>
    private void OnItemRemoved(IWorkspaceItem item)
    {
        DestroyItem(item);
    }

    private void OnItemAdded(IWorkspaceItem item)
    {
        // The handler is detached again in DestroyItem; while attached, the item's event keeps a
        // reference to this cache.
        item.ItemChanged += OnItemChanged;
    }

    private void OnItemChanged(IWorkspaceItem item)
    {
        // Refresh re-emits the same item so downstream sorting and filtering re-evaluate it
        // without replacing it.
        SourceCache?.Refresh(item);
    }

    private void DestroyItem(IWorkspaceItem item)
    {
        item.ItemChanged -= OnItemChanged;
        item.Destroy();
    }

    private void AddWorkspaceItems(IEnumerable<IWorkspaceItem> items)
    {
        // Does nothing until Initialize has created the cache.
        SourceCache?.AddOrUpdate(items);
    }

    private void RemoveWorkspaceItems(IEnumerable<string> ids)
    {
        SourceCache?.Remove(ids);
    }

    public void Destroy()
    {
        // Subscriptions are disposed first, so no new change set can add items while the remaining
        // ones are being destroyed.
        _sourceCacheSubscription?.Dispose();
        _noteChangeSubscription?.Dispose();
        _formsChangeSubscription?.Dispose();
        _incidentRecordSubscription?.Dispose();
        // Items still held are destroyed directly; the cache itself is not cleared.
        SourceCache?.Items.ForEach(DestroyItem);
    }
}
