/*
 * Shows a native file dialog and passes its IFileDialogResult to a callback.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation
{
    public interface INativeDialogService
    {
        void ShowFileDialog(FileDialogOptions options, Action<IFileDialogResult> result);
    }
}
