/*
 * Shows the platform open-file dialog, configured from FileDialogOptions, and reports the chosen
 * files through a callback only when the user confirms. The dialog object lives on inside the
 * FileDialogResult handed to the callback, which reads the selection from it.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;
using Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation.FileDialog;

using Microsoft.Win32;

using System;
using System.Windows;

namespace Pelravel.Responder.Infrastructure.ViewModels.Internal.Windows.Navigation;

public class NativeDialogService : INativeDialogService
{
    //*************************************************************************************
    // Method shows the system open file dialog and executes successAction upon closure
    //   if result is OK. If result is not OK, successAction is not invoked.
    //*************************************************************************************
    public void ShowFileDialog(FileDialogOptions options, Action<IFileDialogResult> successAction)
    {
        var dialog = CreateFileDialog(options);
        // ShowDialog is modal and returns only when the dialog closes; the owner is the main
        // window when one exists; the nullable result means both false and null skip
        // successAction.
        var okPressed = dialog.ShowDialog(Application.Current?.MainWindow);
        if (okPressed == true)
        {
            var result = new FileDialogResult(dialog);
            // successAction runs synchronously on the calling thread before this method returns.
            successAction(result);
        }
    }

    private static OpenFileDialog CreateFileDialog(FileDialogOptions options)
    {
        var dialog = new OpenFileDialog()
        {
            Title                 = options.Title,
            InitialDirectory      = options.InitialDirectory,
            RestoreDirectory      = options.RestoreDirectory,
            Multiselect           = options.MultiSelect,
            Filter                = options.Filter
        };

        return dialog;
    }
}
