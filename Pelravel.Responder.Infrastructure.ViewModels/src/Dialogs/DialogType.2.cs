/*
 * Size modes a dialog can use: full height, full size or automatic height.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Dialogs;
public enum DialogType
{
    FullHeight,
    FullSize,
    AutoHeight
}
