/*
 * Exposes the chosen file paths of an open-file dialog that has been shown, reading them from the
 * dialog on each access instead of copying them.
 */
using Microsoft.Win32;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation.FileDialog;


public class FileDialogResult : IFileDialogResult
{
    private readonly OpenFileDialog _dialog;


    public FileDialogResult(OpenFileDialog dialog)
    {
        _dialog = dialog;
    }


    public string[] FileNames => _dialog.FileNames;

    public string FileName => _dialog.FileName;
}
