/*
 * Runs the dialog that previews files chosen for import into a note and then queues them for
 * capture and upload. OnShown takes the note and the file paths and starts loading them in the
 * background. Each path becomes a capture view model, shown grouped by error state. The import,
 * remove and open commands are disabled while loading, and import also needs at least one file and
 * no file in error. Closing with files listed asks the user to confirm abandoning them, and
 * OnClosed tears down the collection view and the file view models.
 */
using System.Collections.ObjectModel;
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Infrastructure.System.Files;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;
using Pelravel.Responder.Records.ViewModels.Properties;
using Microsoft.Extensions.Logging;

namespace Pelravel.Responder.Records.ViewModels.Notes.Media;

public class FileImportDialogViewModel : BaseDialogViewModel
{
    private readonly IFileMediaCaptureService _fileMediaCaptureFactory;
    private readonly IUiContext _uiContext;
    private readonly IFileOpener _fileOpener;
    private readonly ILogger<FileImportDialogViewModel> _logger;
    private bool _isLoading;
    private bool _isClosed;
    private NoteViewModel _note;
    private ICollectionView _fileCollectionView;

    public FileImportDialogViewModel(ILogger<FileImportDialogViewModel> logger,
                                     IFileMediaCaptureService fileMediaCaptureFactory,
                                     IUiContext uiContext,
                                     IFileOpener fileOpener)
        : base(logger)
    {
        Title = Resources.Records_ImportFile;
        _fileMediaCaptureFactory = fileMediaCaptureFactory;
        _uiContext = uiContext;
        _fileOpener = fileOpener;
        _logger = logger;
        // Starts in the loading state, so every command is disabled until the files have been
        // read.
        _isLoading = true;
    }

    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            // Each command's CanExecute reads IsLoading, so the commands are re-queried only when
            // the value actually changes.
            if (SetProperty(ref _isLoading, value)) RaiseCommandChanges();
        }
    }

    private ObservableCollection<FileMediaCaptureViewModel> _files;

    public ObservableCollection<FileMediaCaptureViewModel> Files
    {
        get => _files;
        private set => SetProperty(ref _files, value);
    }

    private ActionCommand _importCommand;

    public ActionCommand ImportCommand => _importCommand ?? (_importCommand = new ActionCommand(Import, CanImport));

    private ActionCommand<FileMediaCaptureViewModel> _removeCommand;

    public ActionCommand<FileMediaCaptureViewModel> RemoveCommand => _removeCommand ?? (_removeCommand = new ActionCommand<FileMediaCaptureViewModel>(Remove, CanRemove));

    private ActionCommand<FileMediaCaptureViewModel> _openCommand;

    public ActionCommand<FileMediaCaptureViewModel> OpenCommand => _openCommand ?? (_openCommand = new ActionCommand<FileMediaCaptureViewModel>(Open, CanOpen));

    public override void OnShown(NavigationParameters p)
    {
        base.OnShown(p);
        _note = p.Get<NoteViewModel>("Note");
        var files = p.Get<string[]>("Files");

        // Not awaited. The method logs its own failures and clears IsLoading in its finally block,
        // whether or not loading succeeded.
        InitialiseFilesAsync(files);
    }

    private async Task InitialiseFilesAsync(string[] files)
    {
        try
        {
            var fileCaptures = await _fileMediaCaptureFactory.CreateFilesAsync(files);
            // If the dialog closed while files were loading, nothing is built, so OnClosed cannot
            // miss view models created after it ran. IsLoading is still cleared by the finally
            // block.
            if (_isClosed)
            {
                return;
            }
            Files = new ObservableCollection<FileMediaCaptureViewModel>(fileCaptures.Select(CreateFileMediaCaptureViewModel));

            _fileCollectionView = _uiContext.CollectionViewManager.GetDefaultView(Files);
            // Groups by FileError and sorts the error groups descending, then sorts by file name
            // ascending within each group.
            _fileCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(FileMediaCaptureViewModel.FileError)));
            _fileCollectionView.SortDescriptions.Add(new SortDescription(nameof(FileMediaCaptureViewModel.FileError), SortDirection.Descending));
            _fileCollectionView.SortDescriptions.Add(new SortDescription(nameof(FileMediaCaptureViewModel.Filename), SortDirection.Ascending));

            // Hooked after Files is assigned, so adding or removing files re-evaluates the
            // commands.
            Files.CollectionChanged += (_, _) => RaiseCommandChanges();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to load files for import");
        }
        finally
        {
            IsLoading = false;
        }
    }

    private FileMediaCaptureViewModel CreateFileMediaCaptureViewModel(IFileMediaCapture file)
    {
        var fileMediaCaptureViewModel = new FileMediaCaptureViewModel(file);
        // A change in a file's error state re-evaluates the commands, chiefly so Import enables or
        // disables.
        fileMediaCaptureViewModel.HasErrorChanged += FileOnHasErrorChanged;
        return fileMediaCaptureViewModel;
    }

    private bool CanRemove(FileMediaCaptureViewModel file)
    {
        return !IsLoading && file is not null;
    }

    private void Remove(FileMediaCaptureViewModel file)
    {
        Files.Remove(file);
        // Removal raises CollectionChanged, which refreshes the commands; the error handler is
        // then detached from the removed file.
        file.HasErrorChanged -= FileOnHasErrorChanged;
    }

    private bool CanOpen(FileMediaCaptureViewModel file)
    {
        return !IsLoading && file is not null;
    }

    private void Open(FileMediaCaptureViewModel file)
    {
        // A false return from the opener shows an error toast naming the file.
        if (!_fileOpener.OpenFile(file.FilePath))
        {
            var message = string.Format(Resources.Recrods_OpenFileError, file.Filename);
            _uiContext.ToastNotificationService.ShowError(message);
        }
    }

    private void FileOnHasErrorChanged(object sender, EventArgs e)
    {
        RaiseCommandChanges();
    }

    private bool CanImport()
    {
        // Example: three files with one in error gives false, and removing that file gives true.
        // An empty list also gives false.
        return
            !IsLoading &&
            Files is not null &&
            Files.Any() &&
            !Files.Any(x => x.HasError);
    }

    private void Import()
    {
        // All files go to the capture service in one list, and each returned item is added to the
        // note as a media note.
        foreach (var item in _fileMediaCaptureFactory.StartCaptureAndQueueForUpload(Files.Select(x => x.File).ToList()))
        {
            _note.AddMediaNote(item);
        }

        // The base Close skips the abandon prompt that this class's Close would show.
        base.Close();
    }

    private void RaiseCommandChanges()
    {
        ImportCommand.RaiseCanExecuteChanged();
        RemoveCommand.RaiseCanExecuteChanged();
        OpenCommand.RaiseCanExecuteChanged();
    }

    public override void Close()
    {
        // Any listed file, even one in error, triggers the confirmation. The abandon button calls
        // the base Close.
        if (Files is not null && Files.Any())
        {
            ShowAbandonImportMessage();
        }
        else
        {
            base.Close();
        }
    }

    private void ShowAbandonImportMessage()
    {
        var buttons = new List<MessageDialogButton>
        {
            MessageDialogButton.CancelButton(Resources.Records_Cancel),
            MessageDialogButton.DefaultButton(Resources.Records_AbandonImportBtn, () =>
            {
                base.Close();
            })
        };

        _uiContext.DialogService.ShowMessage(Resources.Records_AbandonImportTitle, Resources.Records_AbandonImportContent, buttons);
    }

    public override void OnClosed()
    {
        base.OnClosed();
        // Set so that a load still in progress discards its results.
        _isClosed = true;
        _fileCollectionView?.Destroy();
        Files?.ForEach(vm => vm.Destroy());
    }
}
