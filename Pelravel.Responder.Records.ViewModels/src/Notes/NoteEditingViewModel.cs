/*
 * Hosts editing of one note. On navigation it either creates a note through the notes service or
 * takes one from the parameters, then wraps it in a NoteViewModel. Its commands add photos, start
 * audio or video recordings, import media files, link the note to records and edit tags, and each
 * is enabled only once that view model exists. Recordings are started by publishing a message,
 * while everything else opens a dialog through the UI context. When the note's delete status
 * leaves Untouched the view navigates back. Leaving or destroying the view stops editing and
 * destroys the note view model.
 */
using System;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.Core.Configuration.Services;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.ViewModels.Authentication;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.Services.Model;
using Pelravel.Responder.Records.Services.Model.Note;
using Pelravel.Responder.Records.ViewModels.Messages;
using Pelravel.Responder.Records.ViewModels.Navigation;
using Pelravel.Responder.Records.ViewModels.Notes.Clipboard;
using Pelravel.Responder.Records.ViewModels.Notes.Media;
using Pelravel.Responder.Records.ViewModels.Notes.Photo;
using Pelravel.Responder.Records.ViewModels.Properties;


namespace Pelravel.Responder.Records.ViewModels.Notes;

public class NoteEditingViewModel : ViewModelNavigationBase, IDisplayDismissibleAuthBanner
{
    private readonly ILogger<NoteEditingViewModel> _logger;
    private readonly IUiContext _uiContext;
    private readonly INotesService _notesService;
    private NoteViewModel _note;
    private ActionCommand _addPhotoCommand;
    private ActionCommand _newRecordingCommand;
    private ActionCommand _recordVideoCommand;
    private ActionCommand _linkToRecordCommand;
    private ActionCommand _chooseMediaFileCommand;
    private ActionCommand _editTagsCommand;

    public NoteEditingViewModel(ILogger<NoteEditingViewModel> logger, IUiContext uiContext, 
        INotesClipboardManager clipboardManager, MediaDialogState audioDialogState,
        IFeatureService featureService, INotesService notesService)
    {
        _logger = logger;
        _uiContext = uiContext;
        _notesService = notesService;
        ClipboardManager = clipboardManager;
        AudioDialogState = audioDialogState;
        // Photo and video buttons share the dev tools flag; media import is gated by its own
        // feature check.
        PhotoButtonVisible = featureService.IsDevToolsEnabled();
        VideoButtonVisible = featureService.IsDevToolsEnabled();
        ChooseMediaFileVisible = featureService.IsImportMediaEnabled();
    }

    public MediaDialogState AudioDialogState { get; }

    public INotesClipboardManager ClipboardManager { get; }

    public NoteViewModel Note
    {
        get => _note;
        private set => SetProperty(ref _note, value);
    }

    public bool VideoButtonVisible { get; }

    public bool PhotoButtonVisible { get; }
    public bool ChooseMediaFileVisible { get; }


    /// <summary>
    ///     Add photos to the current note
    /// </summary>
    public ActionCommand AddPhotoCommand => _addPhotoCommand ?? (_addPhotoCommand = new ActionCommand(AddPhoto, HasSelectedNote));

    /// <summary>
    ///     Start a new audio voice note
    /// </summary>
    public ActionCommand NewRecordingCommand => _newRecordingCommand ?? (_newRecordingCommand = new ActionCommand(NewRecordingPressed, HasSelectedNote));

    public ActionCommand RecordVideoCommand => _recordVideoCommand ?? (_recordVideoCommand = new ActionCommand(RecordVideo, HasSelectedNote));

    public ActionCommand ChooseMediaFileCommand => _chooseMediaFileCommand ?? (_chooseMediaFileCommand = new ActionCommand(ChooseMediaFiles, HasSelectedNote));

    public ActionCommand LinkToRecordCommand => _linkToRecordCommand ?? (_linkToRecordCommand = new ActionCommand(LinkToRecord, HasSelectedNote));

    /// <summary>
    ///     Displays a dialog to add, edit and remove tags
    /// </summary>
    public ActionCommand EditTagsCommand => _editTagsCommand ?? (_editTagsCommand = new ActionCommand(EditTags, HasSelectedNote));

    public bool ShowDismissibleBanner => true;

    public override void OnNavigatedTo(IRegion region, NavigationParameters p)
    {
        base.OnNavigatedTo(region, p);
        var isNew = p.Get<bool>("IsNew");
        // The "IsNew" flag decides between creating a fresh note and using the "Note" parameter.
        INote note = isNew ? _notesService.CreateNote() : p.Get<INote>("Note");
        note.DeleteStatusChanged += ModelOnDeleteStatusChanged;
        Note = _uiContext.ParameterizedViewModelFactory.CreateViewModel<NoteViewModel, INote>(note);

        // Note was null until now, so the commands must re-query HasSelectedNote to become
        // enabled.
        RaiseCommandChanges();
    }

    public override void OnNavigatingFrom(IRegion region)
    {
        base.OnNavigatingFrom(region);
        // Tearing the note down on navigation away ends editing and detaches the delete-status
        // handler.
        DestroyLastNote();
    }

    private void RaiseCommandChanges()
    {
        AddPhotoCommand.RaiseCanExecuteChanged();
        NewRecordingCommand.RaiseCanExecuteChanged();
        RecordVideoCommand.RaiseCanExecuteChanged();
        ChooseMediaFileCommand.RaiseCanExecuteChanged();
        LinkToRecordCommand.RaiseCanExecuteChanged();
        EditTagsCommand.RaiseCanExecuteChanged();
    }

    private void ModelOnDeleteStatusChanged(object sender, EventArgs e)
    {
        // Any status other than Untouched triggers navigation back. Unsubscribing first keeps
        // later status changes from navigating again.
        if (sender is INote note && note.DeleteStatus != DeleteStatus.Untouched)
        {
            note.DeleteStatusChanged -= ModelOnDeleteStatusChanged;
            GoBackCommand.Execute(null);
        }
    }

    private bool HasSelectedNote() => Note != null;

    private void AddPhoto()
    {
        var navigationParameters = new NavigationParameters
        {
            ["Note"] = Note
        };
        _uiContext.DialogService.Show<PhotoCaptureDialogViewModel>(navigationParameters);
    }

    private void NewRecordingPressed() =>
        _uiContext.Messenger.Publish(MediaRecordMessage.Start(Note, EvidenceType.Audio));

    private void RecordVideo() => 
        _uiContext.Messenger.Publish(MediaRecordMessage.Start(Note, EvidenceType.Video));

    private void ChooseMediaFiles()
    {
        var options = new FileDialogOptions(Resources.Records_ImportFile)
        {
            RestoreDirectory = true,
            MultiSelect = true
        };

        // Multi-select is on, so the callback can pass several file names to the import dialog at
        // once.
        _uiContext.NativeDialogService.ShowFileDialog(options, result =>
        {
            _uiContext.DialogService.ShowFileImportDialog(Note, result.FileNames);

        }); 
    }

    private void LinkToRecord()
    {
        // A note that already has links opens the dialog listing them; otherwise the dialog for
        // creating a first link opens.
        if (Note.NoteLinks.HasLinks)
        {
            _uiContext.ShowRecordLinksDialog(Note.Note);
        }
        else
        {
            _uiContext.ShowLinkToRecordDialog(Note.Note);
        }
    }

    /// <summary>
    ///     Displays a dialog to add, edit and remove tags
    /// </summary>
    private void EditTags()
    {
        _uiContext.DialogService.ShowEditTagsDialog(Note.Note);
    }

    private void DestroyLastNote()
    {
        if (_note != null)
        {
            // The handler was attached to the wrapped INote in OnNavigatedTo, so it is detached
            // from Note.Note.
            if (Note.Note != null)
                Note.Note.DeleteStatusChanged -= ModelOnDeleteStatusChanged;
            // Editing is stopped before the view model is destroyed.
            _note.StopEditing();
            _note.Destroy();
        }
    }

    public override void Destroy()
    {
        base.Destroy();
        DestroyLastNote();
    }
}
