/*
 * Icons a message dialog can show; None is the default that ShowMessage uses.
 */
namespace Pelravel.Responder.Infrastructure.ViewModels.Navigation.MessageDialog;

public enum MessageDialogIcon
{
    None, 
    Warning,
    Error,
    Information,
    Question,
    Sync
}
