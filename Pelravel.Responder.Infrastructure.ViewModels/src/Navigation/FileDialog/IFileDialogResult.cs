/*
 * File dialog result with every selected name in FileNames and a single FileName.
 */
using Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;

namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.FileDialog;

public interface IFileDialogResult
{
    string[] FileNames { get; }
    string FileName { get; }
}
