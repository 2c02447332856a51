/*
 * Shows a native open-file dialog built from the given options and calls the success callback with
 * its result only when the user confirms.
 */
using System;
using Microsoft.Win32;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation.FileDialog;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation;


public class NativeDialogService : INativeDialogService
{
    public void ShowFileDialog(FileDialogOptions options, Action<IFileDialogResult> successAction)
    {
        var fileDialog = CreateFileDialog(options);
        // The main window, if there is one, is the owner; a false or null dialog result skips the
        // callback, so cancelling produces no call at all.
        if (fileDialog.ShowDialog(Application.Current?.MainWindow) ?? false)
        {
            successAction(new FileDialogResult(fileDialog));
        }
    }


    private static OpenFileDialog CreateFileDialog(FileDialogOptions options)
    {
        var fileDialog = new OpenFileDialog();
        fileDialog.Title = options.Title;
        fileDialog.InitialDirectory = options.InitialDirectory;
        fileDialog.RestoreDirectory = options.RestoreDirectory;
        fileDialog.Multiselect = options.MultiSelect;
        fileDialog.Filter = options.Filter;
        return fileDialog;
    }
}
