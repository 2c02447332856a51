/*
 * Screen model for editing one note at a time. On each navigation it tears down the previous note,
 * takes a new note from the notes service or the existing one from the "Note" parameter, wraps it
 * in a NoteViewModel, and watches its delete status so the screen goes back once the note is
 * deleted. The media, link, tag and description commands are created lazily, enabled only while a
 * note is loaded, and open dialogs or publish messenger messages for that note. Feature flags read
 * once in the constructor decide which buttons are visible, whether the description can be set,
 * and which note type drives the display mode.
 */
using System;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.Services.Records;
using Pelravel.Responder.App.Services.Records.Model;
using Pelravel.Responder.App.Services.Records.Model.Note;
using Pelravel.Responder.App.ViewModels.Records.Messages;
using Pelravel.Responder.App.ViewModels.Records.Navigation;
using Pelravel.Responder.App.ViewModels.Records.Notes.Clipboard;
using Pelravel.Responder.App.ViewModels.Records.Notes.Items;
using Pelravel.Responder.App.ViewModels.Records.Notes.Photo;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Notes;

public class NoteEditingViewModel : BaseNavigationViewModel, IDisplayDismissibleAuthBanner
{
    private readonly INotesService _notesService;
    private ActionCommandBase _addPhotoCommand;
    private ActionCommandBase _chooseMediaFileCommand;
    private ActionCommandBase _editTagsCommand;
    private ActionCommandBase _linkToRecordCommand;
    private ActionCommandBase _newRecordingCommand;
    private NoteViewModel _note;
    private ActionCommandBase _recordVideoCommand;
    private ActionCommandBase _removeMediaCommand;
    private ActionCommandBase _setDescriptionCommand;

    public NoteEditingViewModel(ILogger<NoteEditingViewModel> logger, IUiContext uiContext,
        INotesClipboardManager clipboardManager, IFeatureService featureService, INotesService notesService)
        : base(logger, uiContext)
    {
        _notesService = notesService;
        ClipboardManager = clipboardManager;
        // Photo and video buttons both depend on the dev tools flag, not on a media-specific
        // feature.
        PhotoButtonVisible = featureService.IsDevToolsEnabled();
        VideoButtonVisible = featureService.IsDevToolsEnabled();
        ChooseMediaFileVisible = featureService.IsImportMediaEnabled();
        CanSetNoteDescription = featureService.IsNoteDescriptionEnabled();
        NoteType = featureService.GetEnabledNoteType();
    }

    public INotesClipboardManager ClipboardManager { get; }

    public NoteViewModel Note
    {
        get => _note;
        private set => SetProperty(ref _note, value);
    }

    /// <summary>
    /// Returns null until the wrapped note has a ServerId; otherwise ChooseNote is given both the
    /// note-id and collection-id formats, and the result is filled in with ServerId.
    /// </summary>
    public string ServerIdLabel
    {
        get
        {
            if (Note?.Note?.ServerId == null)
                return null;

            var label = _note.Note.ChooseNote(Resources.Notes_NoteId, Resources.Notes_CollectionId);
            return string.Format(label, Note.Note.ServerId);
        }
    }

    public bool VideoButtonVisible { get; }
    public bool PhotoButtonVisible { get; }
    public bool ChooseMediaFileVisible { get; }
    public NoteType NoteType { get; }

    /// <summary>
    /// Each command is built on first access and reused; HasSelectedNote keeps it disabled until
    /// OnNavigatedTo has set Note.
    /// </summary>
    public ICommand AddPhotoCommand => _addPhotoCommand ??= CreateCommand(
        UserAction.NoteEditingOpenCameraRequested,
        AddPhoto,
        HasSelectedNote,
        true);

    public ICommand NewRecordingCommand => _newRecordingCommand ??= CreateCommand(
        UserAction.NoteEditingNewAudioRecordingRequested,
        NewRecordingPressed,
        HasSelectedNote,
        true);

    public ICommand RecordVideoCommand => _recordVideoCommand ??= CreateCommand(UserAction.NoteEditingNewVideoRequested,
        RecordVideo,
        HasSelectedNote,
        true);

    public ICommand ChooseMediaFileCommand => _chooseMediaFileCommand ??= CreateCommand(
        UserAction.NoteEditingImportMediaRequested,
        ChooseMediaFiles,
        HasSelectedNote,
        true);

    public ICommand LinkToRecordCommand => _linkToRecordCommand ??= CreateCommand(
        UserAction.NoteEditingLinkToRecordRequested,
        LinkToRecord,
        HasSelectedNote,
        true);

    public ICommand EditTagsCommand => _editTagsCommand ??= CreateCommand(UserAction.NoteEditingEditTagsRequested,
        EditTags,
        HasSelectedNote,
        true);

    /// <summary>
    /// Enabled per command parameter rather than per note: only a BaseEvidenceItemViewModel
    /// parameter can be removed.
    /// </summary>
    public ICommand RemoveMediaCommand => _removeMediaCommand ??= CreateCommand(
        UserAction.NoteEditingDeleteMediaRequested,
        RemoveMedia,
        CanRemoveItem,
        true);

    /// <summary>
    /// No can-execute check is passed, so this command is not gated by HasSelectedNote.
    /// </summary>
    public ICommand SetDescriptionCommand => _setDescriptionCommand ??= CreateCommand(UserAction.NoteEditingSetDescriptionRequested,
        SetDescription, null,
        true);

    public bool ShowDismissibleBanner => true;

    #region INotifyPropertyChanged

    private NoteEditingDisplayType _displayType;

    public NoteEditingDisplayType DisplayType
    {
        get => _displayType;
        set => SetProperty(ref _displayType, value);
    }

    private bool _isDisplayToggleVisible;

    public bool IsDisplayToggleVisible
    {
        get => _isDisplayToggleVisible;
        set => SetProperty(ref _isDisplayToggleVisible, value);
    }

    private bool _canSetNoteDescription;

    public bool CanSetNoteDescription
    {
        get => _canSetNoteDescription;
        set => SetProperty(ref _canSetNoteDescription, value);
    }

    #endregion

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);

        // Runs before the new note is loaded so the previous note's delete handler is removed and
        // its editing is stopped before the field is replaced.
        DestroyLastNote();

        // "IsNew" true makes a new note through the notes service; otherwise the caller must
        // supply an INote under "Note".
        var isNewNote = p.Get<bool>("IsNew");
        var model = isNewNote ? _notesService.CreateNote() : p.Get<INote>("Note");

        Note = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteViewModel, INote, string>(
            model,
            Region.Name);

        // Commands bound before this navigation last evaluated with no note, so they are told to
        // re-check now that Note is set.
        RaiseCommandChanges();

        model.DeleteStatusChanged += ModelOnDeleteStatusChanged;

        // Checked once right after subscribing, so a note that is already deleted sends the screen
        // back without waiting for a change event.
        CheckDeleteStatus();

        // Full notes start in Text mode with the toggle shown; every other note type uses
        // Gallery mode with the toggle hidden.
        DisplayType = NoteType == NoteType.FullNote ? NoteEditingDisplayType.Text : NoteEditingDisplayType.Gallery;
        IsDisplayToggleVisible = NoteType == NoteType.FullNote;
    }

    /// <summary>
    /// Only the commands gated by HasSelectedNote are refreshed, and only if they have already been
    /// created.
    /// </summary>
    private void RaiseCommandChanges()
    {
        _addPhotoCommand?.RaiseCanExecuteChanged();
        _newRecordingCommand?.RaiseCanExecuteChanged();
        _recordVideoCommand?.RaiseCanExecuteChanged();
        _chooseMediaFileCommand?.RaiseCanExecuteChanged();
        _linkToRecordCommand?.RaiseCanExecuteChanged();
        _editTagsCommand?.RaiseCanExecuteChanged();
    }

    private void SetDescription()
    {
        // The description dialog reads this parameter as an INote, so the model is passed, not the
        // NoteViewModel.
        var p = new NavigationParameters
        {
            {"Note", Note.Note}
        };
        _uiContext.DialogService.Show<NoteSetDescriptionDialogViewModel>(p);
    }

    private static bool CanRemoveItem(object parameter)
    {
        return parameter is BaseEvidenceItemViewModel;
    }

    private void RemoveMedia(object parameter)
    {
        // The dialog is given how many times the evidence item is referenced in the note, and
        // RemoveItem as the callback.
        if (parameter is BaseEvidenceItemViewModel evidenceView)
            _uiContext.ShowDeleteEvidenceDialog(evidenceView,
                Note.Note.EvidenceItems.GetItemReferenceCount(evidenceView.EvidenceItem), Note.Note, RemoveItem);
    }

    private void RemoveItem(BaseEvidenceItemViewModel item)
    {
        // Removes every media item with this attachment Id, then refreshes the view model so the
        // screen reflects the changed model.
        Note.Note.RemoveMediaItemsWithAttachmentId(item.Id);
        Note.Refresh();
    }

    private void ModelOnDeleteStatusChanged(object sender, EventArgs e)
    {
        // The model event is not handled directly; the check is queued through the dispatch
        // service.
        _uiContext.DispatchService.InvokeAsync(CheckDeleteStatus);
    }

    private void CheckDeleteStatus()
    {
        if (_note?.Note != null)
            if (_note.Note.DeleteStatus != DeleteStatus.Valid)
            {
                // Unsubscribed before going back, so later status changes on this note cannot
                // trigger a second back navigation.
                _note.Note.DeleteStatusChanged -= ModelOnDeleteStatusChanged;
                GoBackCommand.Execute(null);
            }
    }

    private bool HasSelectedNote()
    {
        return Note != null;
    }

    private void AddPhoto()
    {
        var p = new NavigationParameters
        {
            {"Note", Note}
        };
        _uiContext.DialogService.Show<PhotoCaptureDialogViewModel>(p);
    }

    private void NewRecordingPressed()
    {
        _uiContext.Messenger.Publish(MediaRecordMessage.Start(Note, EvidenceType.Audio));
    }

    private void RecordVideo()
    {
        _uiContext.Messenger.Publish(MediaRecordMessage.Start(Note, EvidenceType.Video));
    }

    private void ChooseMediaFiles()
    {
        var options = new FileDialogOptions(Resources.Records_ImportFile)
        {
            RestoreDirectory = true,
            MultiSelect = true
        };
        // Multi-select is on, so the callback passes all chosen file names to the import dialog in
        // one call.
        _uiContext.NativeDialogService.ShowFileDialog(options,
            result =>
            {
                _uiContext.DialogService.ShowFileImportDialog(Note, result.FileNames);
            });
    }

    private void LinkToRecord()
    {
        // A note that already has links opens the links dialog; a note with none opens the dialog
        // that creates a first link.
        if (Note.NoteLinks.HasLinks)
            _uiContext.ShowRecordLinksDialog(Note.Note, Region.Name);
        else
            _uiContext.ShowLinkToRecordDialog(Note.Note, Region.Name);
    }

    private void EditTags()
    {
        _uiContext.DialogService.ShowEditTagsDialog(Note.Note);
    }

    private void DestroyLastNote()
    {
        if (_note != null)
        {
            // The null check covers a wrapper without a model; StopEditing and Destroy still run
            // on it.
            if (_note.Note != null) _note.Note.DeleteStatusChanged -= ModelOnDeleteStatusChanged;
            _note.StopEditing();
            _note.Destroy();
        }

        // Published on every call, including the first navigation when there is no previous note.
        _uiContext.Messenger.Publish(MediaCloseDialogMessage.CloseIfNotActive);
    }

    public override void Destroy()
    {
        base.Destroy();
        DestroyLastNote();
    }
}
