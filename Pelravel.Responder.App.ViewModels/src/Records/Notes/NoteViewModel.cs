/*
 * Keeps a view of one note in step with the note and lets the user add media to it and open a
 * preview of it. Initialize builds child view models for links, tags, commands and sync summary
 * from the same note, copies its description and hooks three note events.
 * PopulateNoteItemViewModels replaces the whole item collection rather than changing it, and it
 * runs on Refresh, when editing completes, and when a server update changes the body. The note's
 * events are handled through the dispatcher so bound properties change on the UI thread. Destroy
 * undoes Initialize and releases every child.
 */
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.LinkedRecords;
using Pelravel.Responder.App.ViewModels.Records.Notes.Tags;
using Pelravel.Responder.App.ViewModels.Records.Notes.Workspace;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.Services.Records.Events;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.Services.Records.Model.Note.Items;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Factories;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using System;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public class NoteViewModel : BaseLoggingViewModel, IParameterizedViewModel<INote, string>, IEditableNoteViewModel
{
    private NoteItemCollection _noteItemViewModels;
    private string
        _regionName; // dictates the navigation of clicking the preview button for the items (note edit or note),
    private UploadingNoteItems? _uploadingNoteItems;
    private string _description;
    private ActionCommand<IEvidenceItem> _previewItemClickedCommand;
    private bool _isSyncFlyoutOpen;

    public event EventHandler<NewItemEventArgs>? AddItemAtPosition;
    public event EventHandler? OnItemsChanged;

    public NoteViewModel(ILogger<NoteViewModel> logger, IUiContext uiContext) : base(logger, uiContext)
    {
    }

    /// <summary>
    /// Must run before any other member, since nearly all of them read Note. The child view models
    /// are created first and the three note events are hooked before Refresh builds the first item
    /// collection.
    /// </summary>
    public void Initialize(INote note, string regionName)
    {
        Note = note;
        _regionName = regionName;
        NoteLinks =
            _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteLinkedRecordsViewModel, INote>(note);
        NoteTags = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteTagsViewModel, INote>(note);
        NoteCommands = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteCommands, INote>(note);
        NoteSyncSummary = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteSyncSummary, INote>(note);
        Description = Note.Description;
        Note.UpdatedFromServer += NoteOnUpdatedFromServer;
        Note.EditingComplete += NoteOnEditingComplete;
        Note.DescriptionChanged += NoteOnDescriptionChanged;
        Refresh();
    }

    private void NoteOnDescriptionChanged(object? sender, EventArgs e)
    {
        // The note's value is read again inside the dispatched call, so Description takes whatever
        // the note holds when the UI thread runs it.
        _ = _uiContext.DispatchService.InvokeAsync(() => Description = Note.Description);
    }

    public string ClientId => Note.ClientId;
    public INote Note { get; private set; }
    public NoteLinkedRecordsViewModel NoteLinks { get; private set; }
    public NoteTagsViewModel NoteTags { get; private set; }
    public NoteSyncSummary NoteSyncSummary { get; private set; }
    public NoteCommands NoteCommands { get; private set; }
    
    /// <summary>
    /// Returns whichever collection PopulateNoteItemViewModels built last; a refresh swaps in a new
    /// instance and raises PropertyChanged for this name.
    /// </summary>
    public INoteItemViewModelCollection NoteItemViewModels => _noteItemViewModels;

    public UploadingNoteItems? UploadingNoteItems
    {
        get => _uploadingNoteItems;
        private set => SetProperty(ref _uploadingNoteItems, value);
    }

    public string Description
    {
        get => _description;
        private set => SetProperty(ref _description, value);
    }

    public DateTimeOffset? DisplayDateTime => Note.MetaData.CreationTime.ToLocalTime();

    public ActionCommand<IEvidenceItem> PreviewItemClickedCommand => _previewItemClickedCommand ??=
        new ActionCommand<IEvidenceItem>(PreviewItemClicked);

    public bool IsSyncFlyoutOpen
    {
        get => _isSyncFlyoutOpen;
        set
        {
            if (SetProperty(ref _isSyncFlyoutOpen, value))
            {
                OnSyncFlyoutOpenChanged();
            }
        }
    }

    /// <summary>
    /// Opening builds a fresh UploadingNoteItems over the current media items. Closing destroys it
    /// and sets the property to null, so a later open starts from the media as they are then.
    /// </summary>
    private void OnSyncFlyoutOpenChanged()
    {
        if (IsSyncFlyoutOpen)
        {
            UploadingNoteItems = new UploadingNoteItems(NoteItemViewModels.Media, _uiContext);
        }
        else
        {
            UploadingNoteItems?.Destroy();
            UploadingNoteItems = null;
        }
    }

    public void Refresh()
    {
        PopulateNoteItemViewModels(true);
    }

    public void Edit(Action edit)
    {
        Note.Edit(edit);
    }

    /// <summary>
    /// A MediaCollection note cannot hold inline items, so the item is added as an attachment and null is
    /// returned. Otherwise AddItemAtPosition handlers can insert it where they choose by setting
    /// NoteItem on the args; if none does, it is appended to the end.
    /// </summary>
    public INoteItem AddMediaNote(IEvidenceItem item)
    {
        if (Note.NoteType == Core.Configuration.Services.NoteType.MediaCollection)
        {
            //Our text entry type is static and cannot be changed.  If the user attemps to insert an item we will attach it to the note instead.
            Note.AddAttachment(item);
            return null;
        }
        
        var args = new NewItemEventArgs(item);
        AddItemAtPosition?.Invoke(this, args);
        return args.NoteItem ?? AddMediaToEndOfNote(item);
    }

    private INoteItem AddMediaToEndOfNote(IEvidenceItem item)
    {
        // Count is one past the last index, so with 3 items the media is inserted at index 3,
        // after all of them.
        var position = _noteItemViewModels.Count;

        var result = _noteItemViewModels.InsertMedia(position, item);
        return result.Item;
    }

    public void StopEditing()
    {
        Note.StopEditing();
    }

    private void NoteOnUpdatedFromServer(object? sender, ServerUpdateEventArgs e)
    {
        _ = _uiContext.DispatchService.InvokeAsync(() =>
        {
            // Only a change to the note body rebuilds the items. Other server updates leave the
            // current collection and any open sync flyout as they are.
            PopulateNoteItemViewModels(e.IsBodyUpdated);
        });
    }

    private void DestroyNoteItemViewModels()
    {
        _noteItemViewModels?.Destroy();
    }

    /// <summary>
    /// Does nothing when refreshItems is false. Otherwise the sync flyout is closed first, which
    /// destroys the UploadingNoteItems built over the old media. Then the old collection is
    /// destroyed and a new one is built from Note. UploadingNoteItems is raised again because it is
    /// now null, and OnItemsChanged tells listeners that the collection was replaced.
    /// </summary>
    private void PopulateNoteItemViewModels(bool refreshItems)
    {
        if (refreshItems)
        {
            IsSyncFlyoutOpen = false;
            DestroyNoteItemViewModels();
            _noteItemViewModels =
                _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteItemCollection, INote>(Note);
            RaisePropertyChanged(nameof(NoteItemViewModels));
            RaisePropertyChanged(nameof(UploadingNoteItems));
            OnItemsChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    private void PreviewItemClicked(IEvidenceItem previewItem)
    {
        _uiContext.NavigationService.NavigateNotePreviewAsync(this, previewItem.Id, _regionName);
    }

    private void NoteOnEditingComplete(object? sender, EventArgs e)
    {
        _ = _uiContext.DispatchService.InvokeAsync(Refresh);
    }

    /// <summary>
    /// Removes the three note handlers so the note stops calling back into this view model. Then it
    /// destroys every child view model, the upload list and the item collection.
    /// </summary>
    public void Destroy()
    {
        Note.UpdatedFromServer -= NoteOnUpdatedFromServer;
        Note.EditingComplete -= NoteOnEditingComplete;
        Note.DescriptionChanged -= NoteOnDescriptionChanged;
        NoteLinks?.Destroy();
        NoteTags?.Destroy();
        NoteSyncSummary?.Destroy();
        NoteCommands?.Destroy();
        UploadingNoteItems?.Destroy();
        DestroyNoteItemViewModels();
    }
}
