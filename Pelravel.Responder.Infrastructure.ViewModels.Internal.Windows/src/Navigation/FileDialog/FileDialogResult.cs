/*
 * Exposes the selected file names by reading them from the wrapped OpenFileDialog on each access.
 */
using System.Windows;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;

using Microsoft.Win32;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation.FileDialog;

public class FileDialogResult : IFileDialogResult
{
    private readonly OpenFileDialog _dialog;

    public FileDialogResult(OpenFileDialog dialog)
    {
        _dialog = dialog;
    }

    /// <summary>
    /// FileNames lists every selected path and FileName gives the first; with MultiSelect off there
    /// is a single entry.
    /// </summary>
    public string[] FileNames { get { return _dialog.FileNames; } }
    public string FileName { get { return _dialog.FileName; } }
}
