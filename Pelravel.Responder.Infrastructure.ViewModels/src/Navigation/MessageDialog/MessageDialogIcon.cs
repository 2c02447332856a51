/*
 * Icon choices for a message dialog; None is 0, so an unset icon equals None, the default that
 * ShowMessage uses.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;
public enum MessageDialogIcon
{
    None,
    Warning,
    Error,
    Information,
    Question,

    /// <summary>
    /// A circular sync icon; known by converter to spin, also accepts the IsBusy property
    /// </summary>
    Sync,
}
