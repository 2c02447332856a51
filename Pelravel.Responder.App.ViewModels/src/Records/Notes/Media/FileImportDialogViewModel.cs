/*
 * Drives a dialog that turns a list of chosen file paths into capture objects, shows them grouped
 * and sorted by error state, and lets the user open or remove each one before importing. OnShown
 * reads the target note and the paths from the navigation parameters and starts loading without
 * waiting for it. While IsLoading is true, every command's can-execute check returns false. Each
 * row's HasErrorChanged event and the collection's CollectionChanged event both re-check
 * ImportCommand, so import is enabled only while at least one file remains and no row has an
 * error. Import hands every file to the capture service and adds each result to the note; closing
 * any other way while files remain asks the user to confirm first.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Extensions.Logging;
using Pelravel.Responder.App.ViewModels.Records.Properties;
using Pelravel.Responder.Core.Media.Capture.File;
using Pelravel.Responder.Core.Media.Evidence;
using Pelravel.Responder.Infrastructure.System.Files;
using Pelravel.Responder.Infrastructure.Util.Extensions;
using Pelravel.Responder.Infrastructure.ViewModels.Collections;
using Pelravel.Responder.Infrastructure.ViewModels.Context;
using Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
using Pelravel.Responder.Infrastructure.ViewModels.Logging;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport;
using Pelravel.Responder.Infrastructure.ViewModels.MvvmSupport.Command;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.Models;

namespace Pelravel.Responder.App.ViewModels.Records.Notes.Media
{
    public class FileImportDialogViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Creates the capture objects from the paths, and later starts capture and queues them for
        /// upload.
        /// </summary>
        private readonly IFileMediaCaptureService _fileMediaCaptureFactory;
        private readonly IFileOpener _fileOpener;

        private bool _isLoading;
        private bool _isClosed;
        private NoteViewModel _note;
        private ObservableCollection<FileMediaCaptureViewModel> _files;
        private ActionCommandBase _importCommand;
        private LoggingActionCommand<FileMediaCaptureViewModel> _removeCommand;
        private LoggingActionCommand<FileMediaCaptureViewModel> _openCommand;
        private ICollectionView _fileCollectionView;

        public FileImportDialogViewModel(ILogger<FileImportDialogViewModel> logger,
            IFileMediaCaptureService fileMediaCaptureFactory, IUiContext uiContext,
            IFileOpener fileOpener) : base(logger, uiContext)
        {
            Title = Resources.Records_ImportFile;
            _fileMediaCaptureFactory = fileMediaCaptureFactory;
            _fileOpener = fileOpener;

            // Starts true so that every command stays disabled until InitialiseFilesAsync has
            // built Files; the field is set directly, so no change notification is raised here.
            _isLoading = true;
        }

        public bool IsLoading
        {
            get => _isLoading;
            set
            {
                // Refreshes only when the value actually changes, because CanImport reads
                // IsLoading and the import button must follow it.
                if (SetProperty(ref _isLoading, value))
                {
                    RaiseCommandChanges();
                }
            }
        }

        public ObservableCollection<FileMediaCaptureViewModel> Files
        {
            get => _files;
            private set => SetProperty(ref _files, value);
        }

        /// <summary>
        /// Created once, on first read; until then RaiseCommandChanges finds the field null and
        /// does nothing.
        /// </summary>
        public ICommand ImportCommand =>
            _importCommand ??= CreateCommand(UserAction.ImportMediaFromFile, Import, CanImport, true);

        public ICommand RemoveCommand =>
            _removeCommand ??= CreateCommand<FileMediaCaptureViewModel>(UserAction.RemoveMediaImport, Remove,
                CanRemove, true);

        public ICommand OpenCommand => _openCommand ??= CreateCommand<FileMediaCaptureViewModel>(UserAction.OpenMediaImport, Open, CanOpen, true);

        public override void OnShown(NavigationParameters p)
        {
            base.OnShown(p);
            // Kept for Import, which adds every captured item to this note.
            _note = p.Get<NoteViewModel>("Note");
            var files = p.Get<string[]>("Files");
            // The task is discarded, so OnShown returns at once and the dialog stays in its
            // loading state until InitialiseFilesAsync sets IsLoading to false.
            _ = InitialiseFilesAsync(files);
        }

        private async Task InitialiseFilesAsync(string[] files)
        {
            IReadOnlyCollection<IFileMediaCapture> fileMediaCaptures;
            try
            {
                fileMediaCaptures = await _fileMediaCaptureFactory.CreateFilesAsync(files);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to load files for import");
                IsLoading = false;
                return;
            }
            if (_isClosed)
            {
                return;
            }
            Files = new ObservableCollection<FileMediaCaptureViewModel>(
                fileMediaCaptures.Select(CreateFileMediaCaptureViewModel));

            _fileCollectionView = _uiContext.CollectionViewManager.GetDefaultView(Files);

            // Groups rows by FileError, orders the groups by FileError descending, and orders rows
            // within a group by Filename ascending, so b.jpg follows a.jpg in the same group.
            _fileCollectionView.GroupDescriptions.Add(new PropertyGroupDescription(nameof(FileMediaCaptureViewModel.FileError)));
            _fileCollectionView.SortDescriptions.Add(new SortDescription(nameof(FileMediaCaptureViewModel.FileError), SortDirection.Descending));
            _fileCollectionView.SortDescriptions.Add(new SortDescription(nameof(FileMediaCaptureViewModel.Filename), SortDirection.Ascending));

            // Attached only after Files exists, so that removing a row re-checks import; for
            // example, removing the only row with a bad date enables it, and removing the last row
            // disables it.
            Files.CollectionChanged += (_, _) => RaiseCommandChanges();
            // Set last, so the import command is re-checked only once Files, the view and the
            // handlers are all in place.
            IsLoading = false;
        }

        private FileMediaCaptureViewModel CreateFileMediaCaptureViewModel(IFileMediaCapture file)
        {
            var vm = new FileMediaCaptureViewModel(file);
            // Any row's date edit that flips its error state re-evaluates the import command.
            vm.HasErrorChanged += FileOnHasErrorChanged;
            return vm;
        }

        private bool CanRemove(FileMediaCaptureViewModel file) => !IsLoading && file != null;
        private void Remove(FileMediaCaptureViewModel file)
        {
            Files.Remove(file);
            // Detaches the handler so that a row which has been removed can no longer re-trigger
            // the import check.
            file.HasErrorChanged -= FileOnHasErrorChanged;
        }

        private bool CanOpen(FileMediaCaptureViewModel file) => !IsLoading && file != null;
        private void Open(FileMediaCaptureViewModel file)
        {
            var opened = _fileOpener.OpenFile(file.FilePath);
            // OpenFile reports failure by returning false, and the user then sees a toast naming
            // the file.
            if (!opened)
            {
                var errorMsg = string.Format(Resources.Recrods_OpenFileError, file.Filename);
                _uiContext.ToastNotificationService.ShowError(errorMsg);
            }
        }

        private void FileOnHasErrorChanged(object sender, EventArgs e)
        {
            RaiseCommandChanges();
        }

        /// <summary>
        /// For three files where one has a future date this is false, and with zero files it is
        /// also false.
        /// </summary>
        private bool CanImport() => !IsLoading && Files != null &&
                                    Files.Any() &&
                                    !Files.Any(x => x.HasError);
        private void Import()
        {
            // Passes the underlying capture objects, which already carry any creation date the
            // user corrected in a row.
            var files = Files.Select(x => x.File).ToList();
            _fileMediaCaptureFactory.StartCaptureAndQueueForUpload(files)
                .ForEach(i => _note.AddMediaNote(i));
            // Calls the base Close so that a finished import skips the abandon prompt in the
            // override below.
            base.Close();
        }

        private void RaiseCommandChanges()
        {
            _importCommand?.RaiseCanExecuteChanged();
            _removeCommand?.RaiseCanExecuteChanged();
            _openCommand?.RaiseCanExecuteChanged();
        }

        public override void Close()
        {
            // Files is still null while loading, so closing at that point skips the prompt and
            // closes at once.
            var hasFiles = Files != null && Files.Any();
            if (hasFiles)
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
            // Cancel only dismisses the message; the abandon button calls the base Close, which
            // bypasses this override and so does not prompt again.
            var buttons = new List<MessageDialogButton>()
            {
                MessageDialogButton.CancelButton(Resources.Records_Cancel),
                MessageDialogButton.DefaultButton(Resources.Records_AbandonImportBtn, () => { base.Close(); })
            };
            _uiContext.DialogService.ShowMessage(Resources.Records_AbandonImportTitle,
                Resources.Records_AbandonImportContent, buttons);
        }

        public override void OnClosed()
        {
            base.OnClosed();
            _isClosed = true;
            // Both calls are null-conditional because the dialog can close before loading has
            // finished.
            _fileCollectionView?.Destroy();
            Files?.ForEach(vm => vm.Destroy());
        }
    }
}
