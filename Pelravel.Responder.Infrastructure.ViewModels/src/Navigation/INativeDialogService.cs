/*
 * Shows a platform file dialog and reports the outcome through a callback rather than a returned
 * task.
 */
using System;
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation;

public interface INativeDialogService
{
    void ShowFileDialog(FileDialogOptions options, Action<IFileDialogResult> result);
}
