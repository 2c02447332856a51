/*
 * Maintains the grouped workspace list: incident folders, plus the forms and notes of the orphan
 * folder, each turned into a workspace item in one keyed cache. Initialize stores the navigation
 * context and filter, then subscribes three streams of the incident folder service on the UI
 * scheduler. Each added record creates an item through the UI context, and each removed record
 * drops its item by key. Items are wired and destroyed directly in the add and remove handlers
 * rather than through a cache subscription. Destroy ends the streams before destroying the
 * remaining items.
 */
using System.Reactive.Linq;
using DynamicData;
using DynamicData.Binding;
using Pelravel.Responder.App.Services.Cad.Models.Folder;
using Pelravel.Responder.App.Services.Cad.Services;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Records.Forms;
using Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;
using Pelravel.Responder.Infrastructure.ViewModels.Context;

using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.Util;
using Pelravel.Responder.Infrastructure.Util.Extensions;


using Pelravel.Responder.Infrastructure.ViewModels.Factories;

namespace Pelravel.Responder.App.ViewModels.Records.Workspace;

public partial class WorkspaceCacheGrouped : IParameterizedViewModel<INavigationContext, WorkspaceFilter>, IWorkspaceCache
{
    private readonly IUiContext _uiContext;
    private readonly IIncidentFolderService _incidentFolderService;
    private IDisposable? _incidentFolderChanges;
    private IDisposable? _formChanges;
    private IDisposable? _noteChanges;
    private INavigationContext? _navigationContext;
    
    public WorkspaceCacheGrouped(IUiContext uiContext, IIncidentFolderService incidentFolderService)
    {
        _uiContext = uiContext;
        _incidentFolderService = incidentFolderService;
    }

    public WorkspaceFilter? Filter { get; private set; }
    public SourceCache<IWorkspaceItem, string>? SourceCache { get; private set; }

    /// <summary>
    /// Must run before any stream emits, because the item factories read the stored context and
    /// filter with null-forgiving access.
    /// </summary>
    public void Initialize(INavigationContext navigationContext, WorkspaceFilter filter)
    {
        _navigationContext = navigationContext;
        Filter = filter;
        SourceCache = new SourceCache<IWorkspaceItem, string>(x => x.ClientId);
        // ObserveOn sits before the add and remove hooks, so item creation and cache edits run on
        // the UI dispatcher.
        _incidentFolderChanges = _incidentFolderService.Folders.Connect()
                                            .ObserveOn(_uiContext.DispatchService.Scheduler)
                                            .OnItemAdded(OnFolderAdded)
                                            .OnItemRemoved(OnFolderRemoved)
                                            .Subscribe();
        // Only forms and notes held by the orphan folder are listed individually here.
        _formChanges = _incidentFolderService.OrphanFolder.Forms.Connect()
                                              .ObserveOn(_uiContext.DispatchService.Scheduler)
                                              .OnItemAdded(OnFormAdded)
                                              .OnItemRemoved(OnFormRemoved)
                                              .Subscribe();
        _noteChanges = _incidentFolderService.OrphanFolder.Notes.Connect()
                                                .ObserveOn(_uiContext.DispatchService.Scheduler)
                                                .OnItemAdded(OnNoteAdded)
                                                .OnItemRemoved(OnNoteRemoved)
                                                .Subscribe();
    }

    /// <summary>
    /// Folders are removed by their Id, so a folder item's ClientId has to match it for the entry
    /// to be found.
    /// </summary>
    private void OnFolderRemoved(IIncidentFolder folder)
    {
        RemoveWorkspaceItem(folder.Id);
    }

    private void OnFolderAdded(IIncidentFolder folder)
    {
        AddWorkspaceItem(_uiContext.CreateFolderWorkspaceItem(folder, _navigationContext!, Filter!));
    }
    
    private void OnFormRemoved(IForm form)
    {
        RemoveWorkspaceItem(form.ClientId);
    }

    private void OnFormAdded(IForm form)
    {
        AddWorkspaceItem(_uiContext.CreateFormWorkspaceItem(form, _navigationContext!, Filter!));
    }

    private void OnNoteRemoved(INote note)
    {
        RemoveWorkspaceItem(note.ClientId);
    }

    private void OnNoteAdded(INote note)
    {
        AddWorkspaceItem(_uiContext.CreateNoteWorkspaceItem(note, _navigationContext!, Filter!));
    }

    private void AddWorkspaceItem(IWorkspaceItem workspaceItem)
    {
        // The handler is attached before the insert, so any edit the item raises once it is in the
        // cache already becomes a refresh.
        workspaceItem.ItemChanged += WorkspaceItemOnItemChanged;
        SourceCache?.AddOrUpdate(workspaceItem);
    }

    private void RemoveWorkspaceItem(IWorkspaceItem workspaceItem)
    {
        // The item leaves the cache before it is destroyed, so the list never shows a destroyed
        // item.
        SourceCache?.Remove(workspaceItem);
        DestroyItem(workspaceItem);
    }

    /// <summary>
    /// Removes the item cached under a record's key; a key with no item does nothing.
    /// </summary>
    private void RemoveWorkspaceItem(string key)
    {
        var item = SourceCache?.Lookup(key);
        if (item is { HasValue: true })
        {
            RemoveWorkspaceItem(item.Value.Value);
        }
    }

    private void DestroyItem(IWorkspaceItem workspaceItem)
    {
        workspaceItem.ItemChanged -= WorkspaceItemOnItemChanged;
        workspaceItem.Destroy();
    }

    private void WorkspaceItemOnItemChanged(IWorkspaceItem workspaceItem)
    {
        SourceCache?.Refresh(workspaceItem);
    }

    public void Destroy()
    {
        _incidentFolderChanges?.Dispose();
        _formChanges?.Dispose();
        _noteChanges?.Dispose();
        // Items still in the cache are destroyed only after the streams stop, so no new item can
        // arrive during cleanup.
        SourceCache?.Items.ForEach(DestroyItem);
    }
}
